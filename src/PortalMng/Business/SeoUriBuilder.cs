using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace GALREVAN.PortalMng.Business
{
    public static class SeoUriBuilder
    {
        /// <summary>
        /// Turns a title into an address: marks removed, "đ" read as "d", lower case, words joined
        /// by '-'. "Đồng chí Trần Bình An" becomes "dong-chi-tran-binh-an".
        /// </summary>
        public static string FromText(string text)
        {
            var letters = text.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            var words = Regex.Split(new string(letters.ToArray()).ToLowerInvariant(), "[^a-z0-9]+");
            return string.Join("-", words.Where(x => x.Length > 0));
        }
    }
}

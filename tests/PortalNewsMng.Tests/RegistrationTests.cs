/*
 * Checks the service registrations with scope validation on. It resolves each portal service, the
 * model factory and each interceptor set from a fresh fixture, and it asserts the exact
 * implementation types and how many of each are registered.
 */
using GALREVAN.NewsMng.Business;
using GALREVAN.PortalMng.Business;
using GALREVAN.PortalNewsMng.Business;
using GALREVAN.PortalNewsMng.Business.Implementations;
using Xunit;

namespace PortalNewsMng.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// With scope validation on, every service, factory and interceptor resolves.
        /// </summary>
        [Fact]
        public void RegisterPortalNewsMngComponents_ResolvesServicesAndInterceptors()
        {
            using var portal = new TestPortal();

            Assert.IsType<PortalArticleServiceV2>(portal.Get<IPortalArticleService>());
            Assert.IsType<PortalCategoryService>(portal.Get<IPortalCategoryService>());
            Assert.IsType<PortalArticleModelFactory>(portal.Get<IPortalArticleModelFactory>());
            // Article before-saved interceptors are sorted by Order: the main-category builder
            // comes before the SEO generator, and that sequence is part of what is asserted.
            Assert.Equal(new[] { typeof(ArticleMainCategoryBuilderBeforeSavedInterceptor), typeof(ArticleGenerateSeoBeforeSavedInterceptor) },
                portal.Get<IEnumerable<IArticleBeforeSavedInterceptor>>().OrderBy(x => x.Order).Select(x => x.GetType()));
            // Exactly one implementation is registered for each after-saved interface and for the
            // category before-saved interface, so adding another would fail Assert.Single.
            Assert.IsType<ArticleUrlInterceptor>(Assert.Single(portal.Get<IEnumerable<IArticleAfterSavedInterceptor>>()));
            Assert.IsType<GALREVAN.PortalNewsMng.Business.CategoryGenerateGenerateSeoBeforeSavedInterceptor>(
                Assert.Single(portal.Get<IEnumerable<ICategoryBeforeSavedInterceptor>>()));
            Assert.IsType<CategoryUrlInterceptor>(Assert.Single(portal.Get<IEnumerable<ICategoryAfterSavedInterceptor>>()));
        }
    }
}

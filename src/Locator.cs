/*
 * Registers the app's service implementations in the shared SimpleIoc container when a Locator is
 * constructed, and exposes that container to the common service locator; CleanUp empties it again.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using CysaVik.Services.Interfaces;
using CysaVik.Services.Implementation;

namespace CysaVik
{
    public class Locator
    {
        public Locator()
        {
            // Makes ServiceLocator.Current resolve from this same default container.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            // Factories run lazily on first resolution, and the instance is then cached and
            // reused.
            SimpleIoc.Default.Register<ITicketService>(() => { return new TicketService(); });
            SimpleIoc.Default.Register<ITicketTypeService>(() => { return new TicketTypeService(); });
            SimpleIoc.Default.Register<IUserService>(() => { return new UserService(); });
            SimpleIoc.Default.Register<ISessionService>(() => { return new SessionService(); });
            SimpleIoc.Default.Register<ICompanyService>(() => { return new CompanyService(); });
            SimpleIoc.Default.Register<IIdentityService>(() => { return new IdentityService(); });
            SimpleIoc.Default.Register<IProductService>(() => { return new ProductService(); });
            SimpleIoc.Default.Register<ICustomerService>(() => { return new CustomerService(); });
        }

        public static void CleanUp()
        {
            // Drops all registrations and cached instances, so a later Locator can register its
            // factories again.
            SimpleIoc.Default.Reset();
        }
    }
}

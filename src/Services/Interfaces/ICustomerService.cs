/*
 * Customer sign-in and registration; OptionsViewModel reads null as no customer.
 */
using System.Threading.Tasks;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface ICustomerService
    {
        Task<User> Add(User entity);
        Task<User> Login(User entity);
    }
}

using System.Threading.Tasks;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    /// <summary>
    /// Social sign-in of the platform, resolved through DependencyService.
    /// </summary>
    public interface IFacebookManager
    {
        /// <summary>
        /// The signed-in account, or null when the user cancels.
        /// </summary>
        Task<User> Login();
        Task LogOut();
    }
}

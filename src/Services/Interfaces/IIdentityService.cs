/*
 * Synchronous store of the signed-in user: OptionsViewModel writes it with InsertUserData, and
 * view models read it back with GetUserData.
 */
using System.Threading;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface IIdentityService
    {
        void DeleteUserData(CancellationToken cancellationToken = default(CancellationToken));
        User GetUserData(CancellationToken cancellationToken = default(CancellationToken));
        User InsertUserData(User item, CancellationToken cancellationToken = default(CancellationToken));
    }
}

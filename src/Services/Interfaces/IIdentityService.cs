using System.Threading;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface IIdentityService
    {
        void DeleteUserDataAsync(CancellationToken cancellationToken = default(CancellationToken));
        User GetUserDataAsync(CancellationToken cancellationToken = default(CancellationToken));
        User InsertUserDataAsync(User item, CancellationToken cancellationToken = default(CancellationToken));
    }
}

/*
 * Adds users and lists the users of one UserType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface IUserService
    {
        Task<User> Add(User entity);
        Task<List<User>> GetAllByUserType(Enumeration.UserType userType);
    }
}

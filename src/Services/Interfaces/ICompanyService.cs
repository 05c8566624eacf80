/*
 * Asynchronous source of the companies offered during onboarding.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CysaVik.Models;

namespace CysaVik.Services.Interfaces
{
    public interface ICompanyService
    {
        Task<List<Company>> GetAll();
    }
}

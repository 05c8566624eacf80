/*
 * User account data, including company link, password and UserType.
 */
using Xamarin.Forms;

namespace CysaVik.Models
{
    public class User : Entity
    {
        /// <summary>
        /// Leaves every property at its default, so UserType starts as User, the 0 value.
        /// </summary>
        public User()
        {

        }

        /// <summary>
        /// Sets only id, names, image URL and email; AppId, IdCompany, Password, UserType and the
        /// other properties stay at their defaults.
        /// </summary>
        public User(string id, string name, string lastName, string imageUrl, string email)
        {
            Id = id;
            Name = name;
            LastName = lastName;
            ImageUrl = imageUrl;
            Email = email;
        }

        public string Id { get; set; }
        public string AppId { get; set; }
        public string IdCompany { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string SecondLastName { get; set; }
        public string ImageUrl { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public Enumeration.UserType UserType { get; set; }
        public string UserCharge { get; set; }

        public string NameCompany { get; set; }
        
    }
}

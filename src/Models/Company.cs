/*
 * Company record with an id, display name, social name and description, plus the audit fields
 * inherited from Entity.
 */
namespace CysaVik.Models
{
    public class Company : Entity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string SocialName { get; set; }
        public string Description { get; set; }
    }
}

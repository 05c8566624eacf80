/*
 * Product record with code, name, description and color, plus Entity's audit fields.
 */
namespace CysaVik.Models
{
    public class Product : Entity
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
    }
}

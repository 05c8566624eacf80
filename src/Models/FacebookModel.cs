/*
 * Person data with an id, name, email and picture, where the picture URL sits two levels down at
 * Picture.Data.Url.
 */
namespace CysaVik.Models
{
    public class FacebookModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public Picture Picture { get; set; }
    }

    public class Picture
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public string Url { get; set; }
    }

}

/*
 * Holds API version, database, deploy date and public key as strings.
 */
namespace CysaVik.Statics
{
  public class VersionInfo
  {
    public string ApiVersion { get; set; }
    public string ApiDB { get; set; }
    public string ApiDeployDate { get; set; }
    public string ApiPublicKey { get; set; }
  }
}

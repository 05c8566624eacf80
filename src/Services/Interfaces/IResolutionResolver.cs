namespace CysaVik.Services.Interfaces
{
    /// <summary>
    /// Converts device-independent units to the screen's pixels; handed in by the platform.
    /// </summary>
    public interface IResolutionResolver
    {
        double ConvertToPx(double dp);
    }
}

public class TravelRoute
{
    public Country source;
    /// <summary>
    /// Null means a random destination.
    /// </summary>
    public Country destination;
    public float frequency;

    public TravelRoute(float frequency)
    {
        this.frequency = frequency;
    }
}

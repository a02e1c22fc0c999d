/// <summary>
/// One city of 50 levels. cityName is a Lang key, beginLevel its first level and completeLevel the
/// number of its levels the player has reached.
/// </summary>
public class City
{
    public string   cityName;
    public int      beginLevel;
    public int      completeLevel;
}

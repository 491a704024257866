/// <summary>
/// The user's settings, read where they act; volumes are 0 to 100 and healthBarSize is a percentage.
/// </summary>
public class Userdata
{
    public static Userdata current = new Userdata();

    public int volume_music = 100;
    public int volume_sound = 100;
    public int healthBarSize = 100;
    public float camMovementSpeed = 1;
    public float camZoomSpeed = 1;
}

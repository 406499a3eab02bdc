// Stand-in for the Android native plugin's MessageAndroid: the toast durations.
public class MessageAndroid
{
    public enum TOAST_DURATION
    {
        SHORT = 0,
    }
}

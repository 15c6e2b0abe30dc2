public class Constants
{
    /// <summary>
    /// Text of the vehicle unlock popup.
    /// </summary>
    public static string POPUP_MESSAGE = "";
}

/*
 * Holds the Android camera permission name as a string for use in permission requests.
 */
namespace Garvotor.Utils
{
    public class AndroidPermissions
    {
        public static string CAMERA = "android.permission.CAMERA";
    }
}

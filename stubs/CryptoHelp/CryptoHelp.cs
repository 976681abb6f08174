/*
 * Stand-in for the program's CryptoHelp. The original decrypts the ".ec" asset bundles before
 * AssetBundle.CreateFromMemory; that scheme hides the maker's resources and is not reproduced.
 * The bundles served here are plain blank placeholders, so DecryptFile hands the bytes on
 * unchanged. Compiled into Assembly-CSharp (global namespace).
 */
public static class CryptoHelp
{
    public static byte[] DecryptFile(byte[] data)
    {
        return data;
    }
}

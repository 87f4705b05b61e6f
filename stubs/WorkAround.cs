// Stand-in for the game's WorkAround.IO helper (not in the first commit): DBManager writes the bundled
// database through it; here it simply hands on to System.IO.File.

namespace WorkAround.IO
{
    public static class File
    {
        public static void WriteAllBytes(string path, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(path, bytes);
        }
    }
}

/*
 * Writes one line to Log.txt in the current working directory, appending by default and
 * overwriting the file when append is false.
 */
namespace BIT.Core.App.Logger
{
    public static class Log
    {
        public static void WriteLine(string line, bool append = true)
        {
            System.IO.StreamWriter file = new System.IO.StreamWriter("Log.txt", append);
            try
            {
                file.WriteLine(line);
            }
            finally
            {
                file.Close();
            }
        }
    }
}

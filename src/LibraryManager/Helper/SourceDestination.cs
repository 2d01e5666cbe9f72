/*
 * Holds a source path and a destination path together as two public, settable string fields.
 */
namespace LibraryManager.Helper
{
    public class SourceDestination 
    {
        public string SourcePath;
        public string DestinationPath;
    }
}

/*
 * Plain data holder for a program target's name, version and description.
 */
namespace LibraryManager.Helper
{
    public class ProgramTarget
    {
        public string Name;
        public string Version;
        public string description;
    }
}

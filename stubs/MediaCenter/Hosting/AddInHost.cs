// Stand-in for Media Center's host object handed to an add-in.
namespace Microsoft.MediaCenter.Hosting
{
    public class AddInHost
    {
        public AddInHost(MediaCenterEnvironment environment)
        {
            MediaCenterEnvironment = environment;
        }

        public MediaCenterEnvironment MediaCenterEnvironment { get; private set; }
    }
}

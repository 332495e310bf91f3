// Stand-in for Media Center's add-in interfaces.
namespace Microsoft.MediaCenter.Hosting
{
    public interface IAddInEntryPoint
    {
        void Launch(AddInHost host);
    }
}

// Stand-in for Media Center's dialog buttons.
namespace Microsoft.MediaCenter
{
    public enum DialogButtons
    {
        Ok = 1
    }
}

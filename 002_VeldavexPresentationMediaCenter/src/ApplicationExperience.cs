using Microsoft.MediaCenter.UI;

namespace Veldavex.Presentation.MediaCenter
{
    /// <summary>
    /// One experience of the application, shown as a category of the main menu.
    /// </summary>
    public abstract class ApplicationExperience : ModelItem
    {
        public abstract MenuCategory CreateMenuCategory();
    }
}

/*
 * A menu element whose public methods open or close the given page by calling that page's Open or
 * Close.
 */
namespace Galnovo.UI
{
    [UnityEngine.AddComponentMenu("Scripts/Galnovo/UI/Menu/Button")]

	public class Button : Element
    {
        public void OpenPage(Page a_page)
        {
            a_page.Open();
        }

        public void ClosePage(Page a_page)
        {
            a_page.Close();
        }
    }
}

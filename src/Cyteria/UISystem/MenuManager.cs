using UnityEngine;

namespace Cyteria.UISystem
{
    public class MenuManager : MonoBehaviour
    {
        private Menu shownMenu;

        /// <summary>
        /// Hides the menu shown before, unless it is gone, and shows this one.
        /// </summary>
        public void ShowMenu(Menu menu)
        {
            if (shownMenu)
            {
                shownMenu.gameObject.SetActive(false);
            }

            shownMenu = menu;
            menu.gameObject.SetActive(true);
        }
    }
}

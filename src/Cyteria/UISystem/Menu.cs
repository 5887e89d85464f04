using UnityEngine;

namespace Cyteria.UISystem
{
    /// <summary>
    /// A menu's root object, shown and hidden by MenuManager.
    /// </summary>
    public class Menu : MonoBehaviour
    {
    }
}

using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
    public void SetScreenOne()
    {
        SetScreen(0);
    }

    public void SetScreenTwo()
    {
        SetScreen(1);
    }

    /// <summary>
    /// Indices past the connected display count are ignored and nothing is saved.
    /// </summary>
    private void SetScreen(int screenIndex)
    {
        if (Display.displays.Length > screenIndex)
        {
            // Postavi sve ostale ekrane na nevidljive
            for (int i = 0; i < Display.displays.Length; i++)
            {
                if (i != screenIndex && Display.displays[i].active)
                {
                    Display.displays[i].SetRenderingResolution(0, 0);
                }
            }

            // Aktiviraj odabrani ekran
            Display.displays[screenIndex].Activate();
            // Activate alone does not undo an earlier zero rendering resolution of this display.
            Display.displays[screenIndex].SetRenderingResolution(Display.displays[screenIndex].systemWidth, Display.displays[screenIndex].systemHeight);
            // Saved so Menu.Start activates the same display at next launch.
            PlayerPrefs.SetInt("ScreenIndex", screenIndex);
        }
    }
}

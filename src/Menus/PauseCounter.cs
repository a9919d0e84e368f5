/*
 * Declares a menu with no members beyond what Menu<PauseCounter> gives.
 */
using SmartUnity.MenuManagers;

namespace Menus
{
    public class PauseCounter : Menu<PauseCounter>
    {

    }
}

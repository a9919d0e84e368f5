using SmartUnity.MenuManagers;

namespace Menus
{
    public class LoadingBackground : Menu<LoadingBackground>
    {
        // Start is called before the first frame update
        public void Start()
        {

        }

        // Update is called once per frame
        public void Update()
        {

        }

        public void ButtonSomething()
        {

        }

    }
}

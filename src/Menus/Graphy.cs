using SmartUnity.MenuManagers;

namespace Menus
{
    public class Graphy : Menu<Graphy>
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

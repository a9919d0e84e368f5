/*
 * Lists the known menus as Data entries of name, type string and scene name, all following one
 * pattern: the type is Menus. plus the name, and the scene is Menu_ plus the name. Inside this
 * namespace the bare name Type means this class rather than System.Type, so reflection types must
 * be written in full.
 */
using System;

namespace SmartUnity.MenuManagers
{
    public static class Type
    {
        /// <summary>
        /// Name, type and scene follow the same order that AddData uses in MenuList.
        /// </summary>
        public static Data Loading = new Data("Loading","Menus.Loading", "Menu_Loading");
        public static Data Home = new Data("Home","Menus.Home", "Menu_Home");
        public static Data Game = new Data("Game","Menus.Game", "Menu_Game");
        public static Data ScoreCore = new Data("ScoreCore","Menus.ScoreCore", "Menu_ScoreCore");
        public static Data ScoreGame = new Data("ScoreGame","Menus.ScoreGame", "Menu_ScoreGame");
        public static Data ByeBye = new Data("ByeBye","Menus.ByeBye", "Menu_ByeBye");
        public static Data Switch = new Data("Switch","Menus.Switch", "Menu_Switch");
        public static Data Settings = new Data("Settings","Menus.Settings", "Menu_Settings");
        public static Data Credits = new Data("Credits","Menus.Credits", "Menu_Credits");
        public static Data TutorialGame = new Data("TutorialGame","Menus.TutorialGame", "Menu_TutorialGame");
        public static Data OpenEgg = new Data("OpenEgg","Menus.OpenEgg", "Menu_OpenEgg");
        public static Data PauseCounter = new Data("PauseCounter","Menus.PauseCounter", "Menu_PauseCounter");
        public static Data GraphicsDetection = new Data("GraphicsDetection","Menus.GraphicsDetection", "Menu_GraphicsDetection");
        public static Data PowerUp = new Data("PowerUp","Menus.PowerUp", "Menu_PowerUp");
        public static Data PowerHelp = new Data("PowerHelp","Menus.PowerHelp", "Menu_PowerHelp");
        public static Data Rewind = new Data("Rewind","Menus.Rewind", "Menu_Rewind");
        public static Data Tutorial2 = new Data("Tutorial2","Menus.Tutorial2", "Menu_Tutorial2");
        public static Data NewUniverseAvailable = new Data("NewUniverseAvailable","Menus.NewUniverseAvailable", "Menu_NewUniverseAvailable");
        public static Data Graphy = new Data("Graphy","Menus.Graphy", "Menu_Graphy");
        public static Data Death = new Data("Death","Menus.Death", "Menu_Death");

        /// <summary>
        /// Static initializers run in text order, so List is built after the twenty fields above
        /// and holds their objects; declared before them, it would hold nulls. The fields are not
        /// readonly, and replacing one later leaves List holding the old object.
        /// </summary>
        public static System.Collections.Generic.List<Data> List = new System.Collections.Generic.List<Data>()
        {
            Loading,
            Home,
            Game,
            ScoreCore,
            ScoreGame,
            ByeBye,
            Switch,
            Settings,
            Credits,
            TutorialGame,
            OpenEgg,
            PauseCounter,
            GraphicsDetection,
            PowerUp,
            PowerHelp,
            Rewind,
            Tutorial2,
            NewUniverseAvailable,
            Graphy,
            Death
        };
    }
}

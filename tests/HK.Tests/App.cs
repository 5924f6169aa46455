using System;
using System.IO;
using DORDETEC.HK;
using HKPlayer;
using I2.Loc;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HK.Tests
{
    /// <summary>
    /// One launch of the app through the start's own Launch and commands, in a fresh scene and data
    /// folder, with everything it prints kept in Log.
    /// </summary>
    sealed class App
    {
        public const string ListPage = "Canvas/AnimationListPage";
        public const string ListButtons = ListPage + "/AnimationListButtonGroup/AnimationPage";
        public const string Form = "Canvas/RegisterPage/";

        readonly Commands commands;
        public readonly string DataFolder;
        public readonly StringWriter Log = new StringWriter();

        public App(string titleId = HKScene.TitleId, string dataFolder = null)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("hk-tests").FullName;
            LocalizationManager.CurrentLanguage = CanvasManager.KOREAN_LANG;
            Console.SetOut(Log);
            commands = Commands.Launch(DataFolder, titleId);
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            int start = Log.ToString().Length;
            foreach (var line in lines) commands.Run(line);
            return Log.ToString().Substring(start);
        }

        /// <summary>Launches, closes the tutorial and opens the AR scan.</summary>
        public static App Scanning()
        {
            var app = new App();
            app.Run("wait 1.5", "click Canvas/TutorialPage/CloseButton", "click " + ListPage + "/ARCameraButton", "wait 2.1");
            return app;
        }

        /// <summary>Fills the open register form validly and submits it; returns what that printed.</summary>
        public string FillForm()
        {
            return Run("type " + Form + "Name Kim Minji", "type " + Form + "Email minji@example.com", "type " + Form + "PhoneNumber 01012345678",
                "toggle " + Form + "Age/over60 on", "toggle " + Form + "Gender/lgbt on", "toggle " + Form + "Interest/investment on", "toggle " + Form + "Interest/etc on",
                "click " + Form + "SubmitButton");
        }

        /// <summary>Quits, then launches again on the same data folder.</summary>
        public App Relaunch()
        {
            Run("quit");
            return new App(dataFolder: DataFolder);
        }

        public static GameObject Find(string path) { return Commands.Find(path); }

        public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

        public static bool Active(string path) { return Find(path).activeInHierarchy; }

        public static AugmentationManager Augmentations { get { return Get<AugmentationManager>("AugmentationManager"); } }

        public static string Toast { get { return Get<UnityEngine.UI.Text>("Canvas/Toast/ToastText").text; } }

        public static CanvasManager Canvas { get { return Get<CanvasManager>("Canvas"); } }
    }
}

// The start: stands in for the Unity player. It registers each scene's roots, loads the boot
// scene and steps frames in real time. It is the touch screen and the screen: stdin lines
// `tap NAME [TIMES]`, `type NAME TEXT`, `back`, `wait SECONDS` and `quit`; each Text's new content is
// printed as `NAME: text`, beside the game's own Debug.Log lines.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        var saveFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(saveFolder);
        Engine.Reset(saveFolder);
        RegisterScenes();
        Engine.TextChanged += text => Console.WriteLine(text.name + ": " + text.text);
        var quit = false;
        com.garvemex.gunfps.LWPlayerActivity.Quit += () => quit = true;

        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        Console.WriteLine("Save folder: " + saveFolder);
        Engine.LoadScene("Boot");
        var clock = Stopwatch.StartNew();
        var last = clock.Elapsed.TotalSeconds;
        var nextCommand = last + 0.5;
        while (!quit)
        {
            Thread.Sleep(33);
            var now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)Math.Min(now - last, 0.1));
            last = now;
            if (now < nextCommand || !commands.TryTake(out var command)) continue;
            nextCommand = now + 0.5;
            quit = Run(command.Trim(), ref nextCommand);
        }
        Console.Out.Flush();
        Environment.Exit(0);
    }

    /// <summary>Scene roots, as the scenes of the build carry them.</summary>
    public static void RegisterScenes()
    {
        Engine.RegisterScene("Boot", () =>
        {
            var main = new GameObject("Main");
            main.AddComponent<Main>();
            main.AddComponent<GloablCanvasManager>();
            main.AddComponent<AudioManager>();
            main.AddComponent<BlackManager>();
        });
        Engine.RegisterScene("MainScene", () =>
        {
            // What placeholders cannot bring: the sidebar (no field names it), the about page's
            // web view, the notice prefab (opened by a bare Instantiate), the dial prefab with
            // its six slots, the settings prefab's back-key close button, the speed-up button
            // shown and the drop areas' tags; prefabs are kept under an inactive holder.
            var home = new GameObject("MainCanvas").AddComponent<MainSceneController>();
            home.SpeedUpButtonVisible = true;
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            Child("Sidebar", home.transform).AddComponent<SidebarController>();
            home.AboutWebView = Child("AboutWebView", home.transform);
            home.AboutWebView.SetActive(false);
            home.AboutWebView.AddComponent<WebViewController>();
            home.NoticeDialog = Child("NoticeDialog", prefabs.transform);
            home.NoticeDialog.AddComponent<NoticeViewController>();
            home.DialDialog = Child("DialDialog", prefabs.transform);
            var dial = home.DialDialog.AddComponent<DialDialogController>();
            dial.ItemTextList = new List<Text>();
            for (var i = 0; i < 6; i++) dial.ItemTextList.Add(Child("ItemTextList" + i, dial.transform).AddComponent<Text>());
            home.SettingDialog = Child("SettingDialog", prefabs.transform);
            var setting = home.SettingDialog.AddComponent<SettingViewController>();
            setting.CloseBtn = Child("CloseBtn", setting.transform).AddComponent<Button>();
            setting.CloseBtn.gameObject.AddComponent<NomalBlackComponent>();
            home.SellArea = Child("SellArea", home.transform).AddComponent<Image>();
            home.SellArea.tag = "Sell";
            home.showAreaController = Child("showAreaController", home.transform).AddComponent<ShowGunAreaController>();
            home.showAreaController.tag = "ShowArea";
        });
        Engine.RegisterScene("GameScene", () =>
        {
            new GameObject("GameScene").AddComponent<GameSceneController>();
            GunList(new GameObject("GameCanvas").AddComponent<GameSceneUIController>());
        });
        Engine.RegisterScene("EndlessScene", () =>
        {
            new GameObject("EndlessScene").AddComponent<EndlessSceneController>();
            GunList(new GameObject("EndlessCanvas").AddComponent<EndlessSceneUIController>());
        });
    }

    /// <summary>The battle HUD's trial-gun list: its slots stay hidden until the list fills them.</summary>
    private static void GunList(BaseGameUIController ui)
    {
        ui.gunListController = Child("gunListController", ui.transform).AddComponent<ChoseGunListController>();
        ui.gunListController.itemList = new ChoseGunItemController[7];
        for (var i = 0; i < 7; i++)
        {
            var slot = Child("itemList" + i, ui.gunListController.transform);
            slot.SetActive(false);
            ui.gunListController.itemList[i] = slot.AddComponent<ChoseGunItemController>();
        }
    }

    private static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>Runs one typed line; true when the player quits.</summary>
    private static bool Run(string line, ref double nextCommand)
    {
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return false;
        switch (parts[0])
        {
            case "tap" when parts.Length > 1:
                var name = line.Substring(4).Trim();
                var times = 1;
                if (parts.Length > 2 && int.TryParse(parts[2], out times)) name = parts[1];
                for (var i = 0; i < Math.Max(times, 1); i++)
                    if (!Engine.Tap(name)) Console.WriteLine("(no active button " + name + ")");
                return false;
            case "type" when parts.Length > 2:
                if (!Engine.Type(parts[1], parts[2])) Console.WriteLine("(no input " + parts[1] + ")");
                return false;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                return false;
            case "wait" when parts.Length > 1 && double.TryParse(parts[1], out var seconds):
                nextCommand += seconds;
                return false;
            case "quit":
                Engine.SendApplicationMessage("OnApplicationFocus", false);
                Engine.SendApplicationMessage("OnApplicationPause", true);
                for (var i = 0; i < 5; i++) Engine.Step(0.033f);
                Engine.SendApplicationMessage("OnApplicationQuit");
                return true;
            default:
                Console.WriteLine("(commands: tap NAME, type NAME TEXT, back, wait SECONDS, quit)");
                return false;
        }
    }
}

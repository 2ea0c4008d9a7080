using System.IO;
using Assets.Game.Contracts;
using Assets.Game.UI.Tests;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Kit;

namespace Player
{
    /// <summary>
    /// The scenes of the three in-game test tools: the game's scene plus the tool's object with
    /// the texts it looks up and the buttons the Inspector wires to it; and the effect samples,
    /// one object each.
    /// </summary>
    public static class Tools
    {
        // The tool's object, which `show` lists beside the frames.
        public static Transform Tool;

        // The effect samples, which `show` lists with what each drives.
        public static Transform Effects;

        public static void BuildAutoTest(Transform scene)
        {
            var tool = Add<TestAutoLevelFrame>(Game(scene), "TestAutoLevelFrame");
            tool.Launcher = Board.Launcher;
            Text(tool.transform, "TestLevelIndexText");
            Add<InputField>(tool.transform, "InputField", false);
            ToolButton(tool.transform, "ShowResultButton", tool.OnShowResult);
            Tool = tool.transform;
        }

        public static void BuildBeginTest(Transform scene)
        {
            var tool = Add<TestBeginLevel>(Game(scene), "TestBeginLevel");
            Text(tool.transform, "TestLevelIndexText");
            Tool = tool.transform;
        }

        public static void BuildEditor(Transform scene)
        {
            // The save button writes the schema file beside the prefs file.
            LevelContract.SchemaFile = Path.Combine(Path.GetDirectoryName(ObscuredPrefs.FilePath), "Shema636.bytes");
            var tool = Add<TestLevelFrame>(Game(scene), "TestLevelFrame");
            Text(tool.transform, "TestTextLevel");
            Text(tool.transform, "LevelExists", "LEVEL EXISTS").gameObject.SetActive(false);
            ToolButton(tool.transform, "LeftButton", tool.OnLeftLevel);
            ToolButton(tool.transform, "RightButton", tool.OnRightLevel);
            ToolButton(tool.transform, "AddButton", tool.OnAdd);
            ToolButton(tool.transform, "ClearButton", tool.Clear);
            ToolButton(tool.transform, "SaveButton", tool.OnSaveButton);
            Tool = tool.transform;
        }

        public static void BuildEffects(Transform scene)
        {
            Effects = Obj(scene, "Effects").transform;
            Add<F3DTurnTable>(Effects, "F3DTurnTable").speed = 90;
            var nebula = Add<F3DNebula>(Effects, "F3DNebula");
            nebula.transform.position = new Vector3(0, 0, -2000);
            var trail = Add<F3DTrailExample>(Effects, "F3DTrailExample");
            trail.Mult = 100;
            trail.TimeMult = 2;
            var turret = Add<F3DBurnoutExample>(Effects, "F3DBurnoutExample");
            Add<MeshRenderer>(turret.transform, "Turret");
            Add<F3DDummyEvent>(Effects, "F3DDummyEvent");
            var glow = Add<GlowColorAnimation>(Effects, "GlowColorAnimation");
            glow.colorA = Color.red;
            glow.colorB = Color.green;
            glow.speed = 0.5f;
            glow.glowMaterial = new Material { name = "Glow" };
        }

        // The game's scene, as for "game"; the tool sits above it.
        private static Transform Game(Transform scene)
        {
            Menu.Build(scene);
            Board.Build(scene, Menu.GameCamera, Menu.PointBar);
            return scene;
        }

        // A tool's button: only the Inspector's listener, no frame to route to.
        private static Button ToolButton(Transform parent, string name, UnityAction handler)
        {
            var go = Obj(parent, name);
            Add<Image>(go);
            var button = Add<Button>(go);
            button.onClick.AddPersistentListener(handler);
            return button;
        }
    }
}

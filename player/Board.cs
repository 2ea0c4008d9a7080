using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Queue;
using Assets.Game.UI.Controls;
using TMPro;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The play field as the scene editor would set it up: the ball prefab, BallContainer, the
    /// explosions, the score digits, the queue with its launcher, the walls and the triggers, the
    /// layer names and the layer collision matrix. One world unit is one pixel of the 480 x 854
    /// screen; the game camera looks at (0, 0) from z = -100 with orthographicSize 427.
    /// </summary>
    public static class Board
    {
        // 7.5 balls fill the 480 wide screen: a 7-ball row spans 448, a 6-ball row 384.
        public const int BallSize = 64;
        public const float OrthographicSize = 427;
        public const float HalfWidth = 240;

        // BallContainer's row spacing, sqrt(64² - 32²).
        public const float RowHeight = 55.43f;

        // The top row rests here, relative to the camera (BallContainer keeps it there): its top
        // edge is 45 px below the top of the screen, room for the score bar.
        public const float StartY = 350;

        // The launcher, relative to the camera (screen y 97). Twelve starting rows (the most a
        // level has) end 16 px above the loss line through it.
        public const float LauncherY = -330;

        public const float CameraSpeed = 4;

        // The launcher's beam, for TestAutoLevelFrame.Launcher.
        public static LaserBeam Launcher;

        public static void Build(Transform scene, Camera gameCamera, PointBar pointBar)
        {
            Layers();
            gameCamera.orthographicSize = OrthographicSize;
            gameCamera.transform.position = new Vector3(0, 0, -100);

            // Prefabs: active objects under an inactive holder outside the scene.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject.Roots.Remove(prefabs);

            var explosions = Kit.Add<ExplosionContainer>(Node(scene, "ExplosionContainer", 0, 0));
            explosions.ExplosionPrefub = Explosion(prefabs.transform, "Explosion", SpecState.Simple);
            explosions.BombPrefub = Explosion(prefabs.transform, "BombExplosion", SpecState.Bomb);
            explosions.ElectroPrefub = Explosion(prefabs.transform, "ElectroExplosion", SpecState.Electro);
            explosions.GlassesPrefub = Explosion(prefabs.transform, "GlassExplosion", SpecState.Multy);
            explosions.HitPrefub = Explosion(prefabs.transform, "Hit", SpecState.None);
            Kit.Add<ParticleSystem>(Node(explosions.HitPrefub.transform, "Waves", 0, 0));

            var container = Kit.Add<BallContainer>(Node(scene, "BallContainer", 0, 0));
            container.BallPrefub = BallPrefab(prefabs.transform);
            container.StartY = StartY;
            container.BallSize = BallSize;
            container.CameraSpeed = CameraSpeed;
            container.Explosions = explosions;
            container.CameraTr = gameCamera.transform;
            container.PointBar = pointBar;
            // By TypeId: 0-6 colours, 7 dark (and the special bomb / electro balls), 8 multi-colour, 9 glass.
            container.BallSprites = new[]
            {
                Kit.Sprite("Ball_Red"), Kit.Sprite("Ball_Green"), Kit.Sprite("Ball_Blue"), Kit.Sprite("Ball_Aquamarine"),
                Kit.Sprite("Ball_Purple"), Kit.Sprite("Ball_Yellow"), Kit.Sprite("Ball_White"), Kit.Sprite("Ball_Dark"),
                Kit.Sprite("Ball_Multy"), Kit.Sprite("Ball_Glass")
            };
            container.BombSpriteOn = Kit.Sprite("BombOn");
            container.BombSpriteOff = Kit.Sprite("BombOff");
            container.ElectoSpriteOn = Kit.Sprite("ElectroOn");
            container.ElectoSpriteOff = Kit.Sprite("ElectroOff");

            // Side walls at the edges of the screen, the field's whole height: fired balls bounce
            // off them, the beam too (BeamCollision). They stay in the world, not on the camera,
            // which the shakes leave a little off centre.
            Wall(scene, "LeftWall", -HalfWidth - 100);
            Wall(scene, "RightWall", HalfWidth + 100);

            var digits = Kit.Add<DigitContainer>(Node(scene, "DigitContainer", 0, 0));
            for (var i = 0; i < 10; i++)
            {
                var digit = Node(digits.transform, "Digit" + i, 0, 0);
                Kit.Add<Digit>(digit);
                Kit.Add<TextMeshPro>(digit);
            }

            // What stays on the screen moves with the camera: the queue, the launcher and the
            // triggers, at the camera's depth so that a screen point aims them flat.
            var view = Node(gameCamera.transform, "Field", 0, 0).transform;
            Queue(view, gameCamera);

            // Balls fall up. One that gets above the top row (through a gap, or a shot that missed)
            // is taken off by the game's only kill trigger, BottomWall. It sits high enough that
            // twelve starting rows, built before the camera follows them up, stay below it.
            var top = Node(view, "TopWall", 0, StartY + 11 * RowHeight + BallSize + 200, (int)LayerType.Wall);
            Trigger(top, 2000, 400);
            Kit.Add<BottomWall>(top);
        }

        private static void Layers()
        {
            foreach (LayerType type in System.Enum.GetValues(typeof(LayerType)))
                LayerMask.Names[(int)type] = type.ToString();
            LayerMask.Names[0] = "Default";

            // Only these meet: the balls' joint circles (Balls) one another and the kill and loss
            // triggers (Wall); the balls' solid circles (WallCollision) the side walls
            // (BeamCollision). Queue balls (Queue, Queued) meet nothing.
            var layers = new[] { 0, 8, 9, 10, 11, 12, 13, 14 };
            foreach (var a in layers)
                foreach (var b in layers)
                    Physics2D.IgnoreLayerCollision(a, b, true);
            Physics2D.IgnoreLayerCollision((int)LayerType.Balls, (int)LayerType.Balls, false);
            Physics2D.IgnoreLayerCollision((int)LayerType.Balls, (int)LayerType.Wall, false);
            Physics2D.IgnoreLayerCollision((int)LayerType.WallCollision, (int)LayerType.BeamCollision, false);
        }

        private static GameObject BallPrefab(Transform prefabs)
        {
            var go = Node(prefabs, "Ball", 0, 0, (int)LayerType.Balls);
            var ball = Kit.Add<Ball>(go);
            Kit.Add<Rigidbody2D>(go);
            var joint = Kit.Add<CircleCollider2D>(go);
            joint.isTrigger = true;
            joint.radius = BallSize / 1.65f;
            Kit.Add<TrailRenderer>(go).enabled = false;

            Kit.Add<SpriteRenderer>(Node(go.transform, "Selected", 0, 0, (int)LayerType.Balls, false)).sprite = Kit.Sprite("Selected");
            var draw = Node(go.transform, "draw", 0, 0, (int)LayerType.Balls);
            ball.DrawTr = draw.transform;
            Kit.Add<SpriteRenderer>(Node(draw.transform, "sprite", 0, 0, (int)LayerType.Balls));
            Kit.Add<SpriteRenderer>(Node(draw.transform, "bomb", 0, 0, (int)LayerType.Balls)).enabled = false;
            Kit.Add<CircleCollider2D>(Node(go.transform, "wallcollision", 0, 0, (int)LayerType.WallCollision)).radius = BallSize / 2f;
            ball.SpecBomb = Node(go.transform, "SpecBomb", 0, 0, (int)LayerType.Balls, false);
            Kit.Add<SpriteRenderer>(ball.SpecBomb).sprite = Kit.Sprite("SpecBomb");
            ball.SpecElectro = Node(go.transform, "SpecElectro", 0, 0, (int)LayerType.Balls, false);
            Kit.Add<SpriteRenderer>(ball.SpecElectro).sprite = Kit.Sprite("SpecElectro");
            return go;
        }

        private static GameObject Explosion(Transform prefabs, string name, SpecState type)
        {
            var go = Node(prefabs, name, 0, 0);
            Kit.Add<ParticleSystem>(go);
            Kit.Add<ExplosionControl>(go).Type = type;
            return go;
        }

        private static void Queue(Transform view, Camera gameCamera)
        {
            var queue = Kit.Add<QueueBoard>(Node(view, "QueueBoard", 0, 0));
            queue.GameCamera = gameCamera;

            // The selected ball waits at the launcher; it is also the loss line, across the field.
            var source = Node(queue.transform, "BallSource", 0, LauncherY, (int)LayerType.Wall);
            Trigger(source, 2000, 4);
            Kit.Add<BallSourceBehaviour>(source);
            queue.BallSource = source.transform;

            Launcher = Kit.Add<LaserBeam>(Node(queue.transform, "Launcher", 0, LauncherY));
            Launcher.GameCamera = gameCamera;
            for (var i = 0; i < 4; i++)
                Kit.Add<LineRenderer>(Node(Launcher.transform, "Beam" + i, 0, 0, 0, false));
            queue.Launcher = Launcher;

            // The four queued balls (at 0.68 size) right of the launcher, the next one first; at
            // the start they slide in from beyond the right edge.
            queue.Poses = new Transform[QueueBoard.QueueCount];
            queue.BeginPoses = new Transform[QueueBoard.QueueCount];
            for (var i = 0; i < QueueBoard.QueueCount; i++)
            {
                queue.Poses[i] = Node(queue.transform, "Pose" + i, 70 + 46 * i, LauncherY).transform;
                queue.BeginPoses[i] = Node(queue.transform, "BeginPose" + i, 170 + 46 * i, LauncherY).transform;
            }
        }

        private static void Wall(Transform scene, string name, float x)
        {
            var go = Node(scene, name, x, 9000, (int)LayerType.BeamCollision);
            Kit.Add<BoxCollider2D>(go).size = new Vector2(200, 20000);
            Kit.Add<Wall>(go);
        }

        private static void Trigger(GameObject go, float width, float height)
        {
            var box = Kit.Add<BoxCollider2D>(go);
            box.size = new Vector2(width, height);
            box.isTrigger = true;
        }

        // A plain world object (no RectTransform) at a local position.
        private static GameObject Node(Transform parent, string name, float x, float y, int layer = 0, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.layer = layer;
            if (!active)
                go.SetActive(false);
            return go;
        }
    }
}

/*
 * Builds a scene of construction machines in code, then drives it from standard input at 30 frames
 * per second. Add and Set create each object and fill its fields by name through Engine.Set.
 * Engine.Set throws on a name that is neither public nor marked SerializeField, so a misspelt
 * field stops the program before the loop starts. Each input line sets an input axis, fires a GUI
 * slider tag, starts navigation tracking, or plays some seconds of frames and then prints the
 * state of every machine, both tasks and the route.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Construction.Example
{
    /// <summary>
    /// Plays the engine's part: builds the scene as a scene file would, then passes the controls read
    /// from standard input to it.
    /// </summary>
    internal static class Program
    {
        private const string Usage = "commands: axis NAME VALUE | slider TAG VALUE | track | run SECONDS";

        /// <summary>
        /// The new object is parented with worldPositionStays false before its local position is
        /// set, so with a null parent the given position is the world position. Fields are set
        /// last.
        /// </summary>
        private static T Add<T>(string name, Transform parent, Vector3 position, params (string field, object value)[] fields) where T : Component, new()
        {
            var component = new GameObject(name).AddComponent<T>();
            component.transform.SetParent(parent, false);
            component.transform.localPosition = position;
            return Set(component, fields);
        }

        private static T Set<T>(T component, params (string field, object value)[] fields) where T : Component
        {
            foreach (var (field, value) in fields) Engine.Set(component, field, value);
            return component;
        }

        private static string On(bool playing) => playing ? "on" : "off";

        private static void Main()
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 5, -10);
            var gui = Add<GUIController>("GUI", null, Vector3.zero);

            var train = new GameObject("track machine") { tag = "Player" }.AddComponent<SphereCollider>();
            train.radius = 1f;
            var bases = Add<Transform>("bases", train.transform, new Vector3(0, -0.5f, 0));
            var scoop = Add<ScoopControl>("head", train.transform, new Vector3(1, 1, 0));
            scoop.gameObject.AddComponent<SphereCollider>();
            var hydraulic = Add<AudioSource>("hydraulic sound", train.transform, Vector3.zero);
            var trainMove = Add<AudioSource>("move sound", train.transform, Vector3.zero);
            var trainControl = Set(train.gameObject.AddComponent<TrainControl>(), ("inputAxesName", "TrackMove"), ("BasesEventTag", "Bases"),
                ("HeadEventTag", "Head"), ("speed", 5f), ("bases", bases), ("head", scoop.transform), ("hydraulicSound", hydraulic), ("MoveSound", trainMove));
            var taskWTW = Add<TaskWTW>("WTW task", null, Vector3.zero, ("stepsCount", 3));
            // The platform trigger and the scoop, both radius 0.5, overlap only when their centres
            // come within 1 of each other. At the start they are 1.5 apart along x, so content
            // passes only after the scoop moves. The stub's frame reports a pair only if at least
            // one of the two colliders is a trigger.
            var platform = Add<WTWRailPlatform>("rail platform", null, new Vector3(2.5f, 1, 0), ("hasContent", true));
            platform.gameObject.AddComponent<SphereCollider>().isTrigger = true;

            // The arrow prefab is itself an active scene object, so FindObjectsOfType finds it
            // too; the status print leaves it out.
            var arrowPrefab = Add<NavigationArrow>("arrow", null, Vector3.zero);
            var navigation = Add<NavigationController>("navigation", null, Vector3.zero,
                ("markerPrefab", new GameObject("marker")), ("arrowPrefab", arrowPrefab.gameObject));
            var points = new NavPoint[4];
            // Points are built from last to first, so point i can link to point i + 1, which
            // already exists; the last point links to none. They sit under the navigation object
            // at z 10, 20, 30 and 40.
            for (int i = points.Length - 1; i >= 0; i--)
            {
                points[i] = Add<NavPoint>("point " + i, navigation.transform, new Vector3(0, 0, 10 * i + 10),
                    ("navLinks", i + 1 < points.Length ? new[] { points[i + 1] } : new NavPoint[0]));
                points[i].gameObject.AddComponent<SphereCollider>().isTrigger = true;
            }

            var ballastParticles = Add<ParticleSystem>("ballast dust", null, new Vector3(-10, 0, 0));
            var ballastSound = Add<AudioSource>("ballast sound", null, new Vector3(-10, 0, 0));
            var ballast = Add<BallastRegulatingControll>("ballast regulator", null, new Vector3(-10, 0, 0),
                ("MoveEventTag", "BallastMove"), ("speed", 3f), ("particles", new[] { ballastParticles }), ("audioMove", ballastSound));

            var boring = new GameObject("boring machine");
            boring.transform.position = new Vector3(-20, 0, 0);
            boring.AddComponent<Rigidbody>();
            var boringParticles = Add<ParticleSystem>("boring chips", boring.transform, Vector3.forward);
            var boringSound = Add<AudioSource>("boring sound", boring.transform, Vector3.zero);
            Set(boring.AddComponent<BoringMachineControl>(), ("digger", boringParticles.transform), ("BoringMachineRotateAxis", "BoringRotate"),
                ("particlesBoring", new[] { boringParticles }), ("audioBoring", boringSound));

            var welder = new GameObject("welding machine").AddComponent<WaldingMachineControl>();
            welder.transform.position = new Vector3(20, 0, 0);
            // The torch collider (radius 0.3) and a zone trigger (radius 0.5) overlap when their
            // centres come within 0.8. The zones stand 5 and 10 along z from the welder's start at
            // x 20.
            var torch = Add<SphereCollider>("torch", welder.transform, Vector3.zero);
            torch.radius = 0.3f;
            var flame = Add<ParticleSystem>("welding flame", torch.transform, Vector3.zero);
            var weldingSounds = new[] { "move", "rotation", "welding" }.Select(s => Add<AudioSource>(s + " sound", welder.transform, Vector3.zero)).ToArray();
            Set(welder, ("inputAxesName", "WeldingMove"), ("WeldingEventTag", "WeldingRotate"), ("speed", 2f), ("welding", torch.transform),
                ("particlesWelding", flame), ("audioMove", weldingSounds[0]), ("audioRotation", weldingSounds[1]), ("audioWelding", weldingSounds[2]));
            var zones = new[] { 5f, 10f }.Select(z => Add<WeldingZone>("welding zone", null, new Vector3(20, 0, z))).ToArray();
            foreach (var zone in zones) zone.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            var taskWelding = Add<TaskWelding>("welding task", null, Vector3.zero, ("stepsCount", zones.Length), ("weldingZone", zones));

            // One frame runs before any input, so every script has had its Awake, its Start and
            // one Update before the first command.
            Engine.Frame(1f / 30f);
            Console.WriteLine(Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float value = 0f;
                // Only the last word is parsed, with the invariant culture so that a dot is the
                // decimal point. A failed parse leaves number false, and the line then falls
                // through to the usage unless it is 'track'.
                bool number = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                // A slider command for a tag that has no listeners does nothing. 'track' aims
                // navigation at the point farthest from the track machine: OrderBy sorts the
                // points by distance and Last takes the largest. With the machine at the origin,
                // that is point 3 at z 40.
                if (number && words.Length == 3 && words[0] == "axis")
                    Engine.SetAxis(words[1], value);
                else if (number && words.Length == 3 && words[0] == "slider")
                    gui.OnSliderChanged(words[1], value);
                else if (words.Length == 1 && words[0] == "track")
                    navigation.StartTrackingFree(train.transform, points.OrderBy(p => Vector3.Distance(p.transform.position, train.transform.position)).Last().transform);
                else if (number && words.Length == 2 && words[0] == "run")
                {
                    // Plays frames of 1/30 second, seconds × 30 of them after rounding: 'run 2'
                    // plays 60 frames, and a zero or negative time plays none.
                    for (int i = 0; i < Math.Round(value * 30f); i++) Engine.Frame(1f / 30f);
                    var arrow = UnityEngine.Object.FindObjectsOfType<NavigationArrow>().FirstOrDefault(a => a != arrowPrefab);
                    Console.WriteLine($"track machine: offset {trainControl.currentOffset:F2}, bases {bases.localPosition.y:F2}, head {scoop.transform.localPosition.x:F2}, " +
                        $"move sound {On(trainMove.isPlaying)}, hydraulic sound {On(hydraulic.isPlaying)}; scoop content {scoop.hasContent}; WTW task step {taskWTW.currentStep}, finished {taskWTW.finished}");
                    Console.WriteLine($"ballast regulator: offset {ballast.currentOffset:F2}, particles {On(ballastParticles.isPlaying)}, sound {On(ballastSound.isPlaying)}");
                    Console.WriteLine($"boring machine: position {boring.transform.position}, particles {On(boringParticles.isPlaying)}, sound {On(boringSound.isPlaying)}");
                    // The torch value printed is the y component of its rotation quaternion, not
                    // an angle.
                    Console.WriteLine($"welding machine: offset {welder.currentOffset:F2}, torch rotation y {torch.transform.localRotation.y:F3}, particles {On(flame.isPlaying)}, " +
                        $"sounds {string.Join(", ", weldingSounds.Select(s => s.name + " " + On(s.isPlaying)))}; welding task step {taskWelding.currentStep}, finished {taskWelding.finished}");
                    // The heading is Atan2(x, z) of the arrow's forward, in degrees: 0 for +z and
                    // 90 for +x. For example, forward (1, 0, 0) gives atan2(1, 0) = 90.
                    Console.WriteLine("navigation: route " + (navigation.currentPath == null || navigation.currentPath.Count == 0 ? "none" : string.Join(" > ", navigation.currentPath.Select(p => p.name))) +
                        (arrow == null ? "" : $", arrow heading {Math.Atan2(arrow.transform.forward.x, arrow.transform.forward.z) * 180 / Math.PI:F0} degrees"));
                }
                else
                    Console.WriteLine(Usage);
            }
        }
    }
}

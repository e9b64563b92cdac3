/*
 * Xunit tests that build small scenes through the stub Engine and play frames to check the ballast
 * regulator, the boring machine and the passing of scoop content. Xunit makes a new instance for
 * each test, and the constructor calls Engine.NewScene, so every test starts from an empty scene.
 * Parallel runs are turned off because that scene, its axes and its overlaps are static and
 * shared.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Construction.Tests
{
    public class MachineTests
    {
        public MachineTests()
        {
            Engine.NewScene();
        }

        /// <summary>
        /// Plays frames of a tenth of a second.
        /// </summary>
        internal static void Run(float seconds)
        {
            // Run(1f) plays 10 frames and Run(0.1f) plays one; the count is rounded, so the time
            // played is a whole number of tenths.
            for (int i = 0; i < System.Math.Round(seconds * 10f); i++) Engine.Frame(0.1f);
        }

        internal static T Make<T>(string name, params (string field, object value)[] fields) where T : Component, new()
        {
            var component = new GameObject(name).AddComponent<T>();
            foreach (var (field, value) in fields) Engine.Set(component, field, value);
            return component;
        }

        /// <summary>
        /// Puts the machine on a vehicle turned a quarter round, so that its own forward is the world's x.
        /// </summary>
        internal static void PutOnTurnedVehicle(Component machine)
        {
            var vehicle = new GameObject("vehicle").transform;
            vehicle.Rotate(0, 90, 0);
            // With worldPositionStays false, the machine keeps its zero local position at the
            // vehicle's origin, so its local z maps straight onto world x.
            machine.transform.SetParent(vehicle, false);
        }

        [Fact]
        public void BallastRegulatorMovesAboveTheDeadZoneWithParticlesAndSound()
        {
            var particles = Make<ParticleSystem>("dust");
            var sound = Make<AudioSource>("engine");
            var machine = Make<BallastRegulatingControll>("ballast",
                ("MoveEventTag", "Move"), ("speed", 2f), ("particles", new[] { particles }), ("audioMove", sound));
            PutOnTurnedVehicle(machine);

            Engine.SetAxis("Move", 1f);
            Run(1f);
            // Axis 1 at speed 2 for 10 frames of 0.1 s gives an offset of 2, seen as local z and,
            // through the turned vehicle, as world x.
            Assert.Equal(2f, machine.currentOffset, 3);
            Assert.Equal(2f, machine.transform.localPosition.z, 3);
            Assert.Equal(2f, machine.transform.position.x, 3);
            Assert.True(particles.isPlaying);
            Assert.True(sound.isPlaying);

            // At 0.5 the axis is expected to be inside the dead zone: the offset stays at 2, and
            // the particles, their object and the sound are stopped.
            Engine.SetAxis("Move", 0.5f);
            Run(1f);
            Assert.Equal(2f, machine.currentOffset, 3);
            Assert.False(particles.isPlaying);
            Assert.False(particles.gameObject.activeSelf);
            Assert.False(sound.isPlaying);
        }

        [Fact]
        public void BoringMachineBoresAboveTheDeadZoneWithParticlesAndSound()
        {
            var particles = Make<ParticleSystem>("chips");
            var sound = Make<AudioSource>("drill");
            var machine = Make<BoringMachineControl>("boring",
                ("BoringMachineRotateAxis", "Bore"), ("particlesBoring", new[] { particles }), ("audioBoring", sound));
            PutOnTurnedVehicle(machine);

            Engine.SetAxis("Bore", 0.8f);
            Run(1f);
            Assert.Equal(1.6f, machine.transform.localPosition.z, 3);
            Assert.Equal(1.6f, machine.transform.position.x, 3);
            Assert.True(particles.isPlaying);
            Assert.True(sound.isPlaying);

            Engine.SetAxis("Bore", 0.6f);
            Run(1f);
            Assert.Equal(1.6f, machine.transform.localPosition.z, 3);
            Assert.False(particles.isPlaying);
            Assert.False(sound.isPlaying);
        }

        [Fact]
        public void BallastAndBoringTravelIsClamped()
        {
            var ballast = Make<BallastRegulatingControll>("ballast",
                ("MoveEventTag", "Move"), ("speed", 5000f), ("particles", new ParticleSystem[0]), ("audioMove", Make<AudioSource>("engine")));
            var boring = Make<BoringMachineControl>("boring",
                ("BoringMachineRotateAxis", "Bore"), ("particlesBoring", new ParticleSystem[0]), ("audioBoring", Make<AudioSource>("drill")));

            Engine.SetAxis("Move", 1f);
            Engine.SetAxis("Bore", 1f);
            // At speed 5000, 600 frames would carry the regulator far past 1000. At the rate the
            // previous test expects (1.6 for 0.8 over one second), the boring machine would reach
            // 120. Both asserted values are therefore travel limits.
            Run(60f);
            Assert.Equal(1000f, ballast.currentOffset);
            Assert.Equal(100f, boring.transform.localPosition.z, 3);
        }

        [Fact]
        public void ScoopTakesContentFromThePlatformWhichNeverReceives()
        {
            var platform = Make<WTWRailPlatform>("platform", ("hasContent", true));
            platform.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            var empty = Make<ScoopControl>("empty scoop");
            var loaded = Make<ScoopControl>("loaded scoop", ("hasContent", true));
            empty.gameObject.AddComponent<SphereCollider>();
            loaded.gameObject.AddComponent<SphereCollider>();
            // Each scoop is 0.8 from the platform trigger, which is under 0.5 + 0.5, but the
            // scoops are 1.6 from each other and neither is a trigger. Only the two platform pairs
            // get messages, and the loaded scoop is expected to keep its content.
            empty.transform.position = new Vector3(0, 0, -0.8f);
            loaded.transform.position = new Vector3(0, 0, 0.8f);
            Run(0.1f);
            Assert.True(empty.hasContent);
            Assert.True(loaded.hasContent);

            empty.hasContent = false;
            // One frame away ends the overlap, because the stub sends OnTriggerEnter only for a
            // pair that did not overlap on the frame before. Coming back gives a new enter, and
            // the platform is expected to give again.
            empty.transform.position = new Vector3(0, 0, -5f);
            Run(0.1f);
            empty.transform.position = new Vector3(0, 0, -0.8f);
            Run(0.1f);
            Assert.True(empty.hasContent);
        }
    }
}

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
            for (int i = 0; i < System.Math.Round(seconds * 10f); i++) Engine.Frame(0.1f);
        }

        internal static T Make<T>(string name, params (string field, object value)[] fields) where T : Component, new()
        {
            var component = new GameObject(name).AddComponent<T>();
            foreach (var (field, value) in fields) Engine.Set(component, field, value);
            return component;
        }

        [Fact]
        public void BallastRegulatorMovesAboveTheDeadZoneWithParticlesAndSound()
        {
            var particles = Make<ParticleSystem>("dust");
            var sound = Make<AudioSource>("engine");
            var machine = Make<BallastRegulatingControll>("ballast",
                ("MoveEventTag", "Move"), ("speed", 2f), ("particles", new[] { particles }), ("audioMove", sound));

            Engine.SetAxis("Move", 1f);
            Run(1f);
            Assert.Equal(2f, machine.currentOffset, 3);
            Assert.Equal(2f, machine.transform.localPosition.z, 3);
            Assert.True(particles.isPlaying);
            Assert.True(sound.isPlaying);

            Engine.SetAxis("Move", 0.5f);
            Run(1f);
            Assert.Equal(2f, machine.currentOffset, 3);
            Assert.False(particles.isPlaying);
            Assert.False(particles.gameObject.activeSelf);
            Assert.False(sound.isPlaying);
        }
    }
}

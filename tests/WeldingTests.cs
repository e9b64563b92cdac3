/*
 * Tests the welding machine and its zone-driven task. WaldingMachineControl slides along the
 * "Travel" axis at speed 5 and turns its torch child on the "Torch" axis, with sounds for moving
 * and turning. When the torch enters a WeldingZone trigger, the flame and the welding sound start,
 * and the zone reports to its TaskWelding. Each zone advances the task one step on first entry
 * only, and the last zone does so a second later.
 */
using UnityEngine;
using Xunit;
using static Construction.Tests.MachineTests;

namespace Construction.Tests
{
    public class WeldingTests
    {
        private readonly WaldingMachineControl machine;
        private readonly Transform torch;
        private readonly ParticleSystem flame;
        private readonly AudioSource move;
        private readonly AudioSource rotation;
        private readonly AudioSource welding;

        public WeldingTests()
        {
            Engine.NewScene();
            var torchCollider = Make<SphereCollider>("torch");
            torch = torchCollider.transform;
            flame = Make<ParticleSystem>("flame");
            move = Make<AudioSource>("move");
            rotation = Make<AudioSource>("rotation");
            welding = Make<AudioSource>("welding");
            machine = Make<WaldingMachineControl>("welder", ("inputAxesName", "Travel"), ("WeldingEventTag", "Torch"), ("speed", 5f),
                ("welding", torch), ("particlesWelding", flame), ("audioMove", move), ("audioRotation", rotation), ("audioWelding", welding));
            // The torch keeps its local pose under the machine, so it travels with it into the
            // zones.
            torch.SetParent(machine.transform, false);
        }

        private WeldingZone Zone(float z)
        {
            var zone = Make<WeldingZone>("zone");
            zone.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            zone.transform.position = new Vector3(0, 0, z);
            return zone;
        }

        [Fact]
        public void WeldingMachineTravelsAndTurnsItsTorchWithinItsRange()
        {
            Engine.SetAxis("Travel", -1f);
            Engine.SetAxis("Torch", 1f);
            Run(1f);
            // 5 × -1 × 1 s gives an offset of -5.
            Assert.Equal(-5f, machine.currentOffset, 3);
            // A quaternion's y equals sin of half the turn about y, so sin 1.5° means the torch
            // turned 3 degrees in the first second.
            Assert.Equal(System.MathF.Sin(1.5f * System.MathF.PI / 180f), torch.localRotation.y, 4);
            Assert.True(move.isPlaying);
            Assert.True(rotation.isPlaying);

            Run(5f);
            // Six seconds at 3 degrees a second would reach 18 degrees (y about 0.156). A y that
            // stays near 0.12 shows a clamp, and at the clamp the rotation sound stops.
            Assert.InRange(torch.localRotation.y, 0.12f, 0.1205f);
            Assert.False(rotation.isPlaying);

            Engine.SetAxis("Torch", -1f);
            Run(1f);
            Assert.True(rotation.isPlaying);
            // Turning back one second moves y down from its clamped value, and the rotation sound
            // starts again.
            Assert.InRange(torch.localRotation.y, 0.09f, 0.0951f);
        }

        [Fact]
        public void TaskWeldingAdvancesAStepPerZoneAndTheLastASecondLater()
        {
            var first = Zone(5f);
            var last = Zone(10f);
            var task = Make<TaskWelding>("task", ("stepsCount", 2), ("weldingZone", new[] { first, last }));
            Engine.SetAxis("Travel", 1f);
            // After one second at +5 the torch reaches the first zone at z = 5.
            Run(1f);
            Assert.True(flame.isPlaying);
            Assert.True(welding.isPlaying);
            Assert.Equal(1, task.currentStep);

            // At z = 7 the torch has left the first zone, so the flame and the welding sound stop.
            Run(0.4f);
            Assert.False(flame.isPlaying);
            Assert.False(welding.isPlaying);

            // At z = 10 the torch is in the last zone, but the step waits about a second.
            Run(0.6f);
            Assert.True(flame.isPlaying);
            Assert.Equal(1, task.currentStep);
            Run(0.8f);
            Assert.False(task.finished);
            Run(0.2f);
            Assert.Equal(2, task.currentStep);
            Assert.True(task.finished);
        }

        [Fact]
        public void ZoneReportsOnlyOnceAndKeepsItsActionWhenAnotherIsCleared()
        {
            var zone = Zone(5f);
            var task = Make<TaskWelding>("task", ("stepsCount", 3), ("weldingZone", new[] { zone }));
            var other = Make<TaskWelding>("other", ("stepsCount", 3), ("weldingZone", new WeldingZone[0]));
            Engine.SetAxis("Travel", 1f);
            Run(0.1f);
            // Clearing the action for a different task must leave the zone's own task in place.
            zone.ClearWeldingAction(other);
            // After 1.4 s in total the torch is at z = 7, past the zone.
            Run(1.3f);
            Assert.Equal(1, task.currentStep);

            Engine.SetAxis("Travel", -1f);
            // Two units back, the torch is inside the zone again and the flame restarts, yet the
            // step must not count twice.
            Run(0.4f);
            Assert.True(flame.isPlaying);
            Run(1f);
            Assert.Equal(1, task.currentStep);
        }
    }
}

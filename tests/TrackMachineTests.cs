/*
 * Tests the track machine and its step task. TrainControl reads the "Travel" axis and slides along
 * local z within offset limits. It also moves a head and a set of bases through GUI sliders whose
 * event tags are "Head" and "Bases". Sliders between 0.4 and 0.6 hold still, values outside that
 * band drive motion with the hydraulic sound, and the move sound plays while the machine travels.
 * When the bases reach the top, TaskWTW moves one step a second later, and Victory does the same.
 */
using UnityEngine;
using Xunit;
using static Construction.Tests.MachineTests;

namespace Construction.Tests
{
    public class TrackMachineTests
    {
        private readonly GUIController gui;
        private readonly TrainControl train;
        private readonly TaskWTW task;
        private readonly Transform bases;
        private readonly Transform head;
        private readonly AudioSource hydraulic;
        private readonly AudioSource move;

        public TrackMachineTests()
        {
            Engine.NewScene();
            bases = new GameObject("bases").transform;
            head = new GameObject("head").transform;
            hydraulic = Make<AudioSource>("hydraulic");
            move = Make<AudioSource>("move");
            gui = Make<GUIController>("gui");
            task = Make<TaskWTW>("task", ("stepsCount", 2));
            // The machine has speed 10. The slider tags link gui.OnSliderChanged calls to the
            // bases and the head.
            train = Make<TrainControl>("train", ("inputAxesName", "Travel"), ("BasesEventTag", "Bases"), ("HeadEventTag", "Head"),
                ("speed", 10f), ("bases", bases), ("head", head), ("hydraulicSound", hydraulic), ("MoveSound", move));
        }

        [Fact]
        public void TravelsBothWaysPastTheDeadZoneWithinItsLimits()
        {
            PutOnTurnedVehicle(train);
            train.SetOffsetLimits(-5f, 3f);
            // Travel at -0.6 is still inside the dead zone, so there is no motion and no move
            // sound.
            Engine.SetAxis("Travel", -0.6f);
            Run(1f);
            Assert.Equal(0f, train.currentOffset);
            Assert.False(move.isPlaying);

            Engine.SetAxis("Travel", 0.7f);
            Run(0.2f);
            // 10 × 0.7 × 0.2 s gives 1.4. The world x matches local z because the vehicle
            // underneath is turned.
            Assert.Equal(1.4f, train.transform.localPosition.z, 3);
            Assert.Equal(1.4f, train.transform.position.x, 3);
            Assert.True(move.isPlaying);
            Run(1f);
            // 1.4 plus another 7 would pass the upper limit, so the offset clamps at 3.
            Assert.Equal(3f, train.currentOffset);

            Engine.SetAxis("Travel", -1f);
            Run(1f);
            // 3 − 10 would reach -7, so the offset clamps at the lower limit of -5.
            Assert.Equal(-5f, train.currentOffset);
            Engine.SetAxis("Travel", 0f);
            Run(0.1f);
            Assert.False(move.isPlaying);
        }

        [Fact]
        public void BasesAtTheTopAdvanceTheTaskASecondLater()
        {
            // The scene runs once before any slider changes.
            Run(0.1f);
            gui.OnSliderChanged("Bases", 1f);
            int frames = 0;
            while (bases.localPosition.y < 1f && frames++ < 100) Engine.Frame(0.1f);
            // 50 to 51 frames of 0.1 s means about 5 s to rise from 0 to 1, which is a rate of 0.2
            // per second.
            Assert.InRange(frames, 50, 51);
            Assert.True(hydraulic.isPlaying);

            // A value of 0.5 holds the bases at the top, so the hydraulic sound stops while the
            // task waits its second.
            gui.OnSliderChanged("Bases", 0.5f);
            Run(0.9f);
            Assert.Equal(0, task.currentStep);
            Assert.False(hydraulic.isPlaying);
            Run(0.2f);
            Assert.Equal(1, task.currentStep);
        }

        [Fact]
        public void SlidersHoldBetweenPoint4AndPoint6AndStayInTheirRange()
        {
            Run(0.1f);
            // 0.6 and 0.4 lie on the edges of the hold band and still produce no motion.
            gui.OnSliderChanged("Head", 0.6f);
            gui.OnSliderChanged("Bases", 0.4f);
            Run(1f);
            Assert.Equal(0f, head.localPosition.x);
            Assert.Equal(0f, bases.localPosition.y);

            gui.OnSliderChanged("Head", 0.61f);
            gui.OnSliderChanged("Bases", 0.39f);
            Run(1f);
            // One second outside the band moves each part 0.2.
            Assert.Equal(0.2f, head.localPosition.x, 3);
            Assert.Equal(-0.2f, bases.localPosition.y, 3);
            Assert.True(hydraulic.isPlaying);

            Run(10f);
            Assert.Equal(1f, head.localPosition.x, 3);
            // The head clamps at 1 and the bases clamp at -1.5, from the 2.2 of travel that would
            // otherwise follow.
            Assert.Equal(-1.5f, bases.localPosition.y, 3);
            gui.OnSliderChanged("Head", 0f);
            Run(15f);
            // Moving 3 down from 1 would reach -2, so the head clamps at -1.
            Assert.Equal(-1f, head.localPosition.x, 3);
        }

        [Fact]
        public void TaskWTWAdvancesASecondAfterVictoryAndFinishesPastItsLastStep()
        {
            task.Victory();
            Run(0.9f);
            Assert.Equal(0, task.currentStep);
            Run(0.2f);
            Assert.Equal(1, task.currentStep);
            // With stepsCount 2, the first step is not the finish.
            Assert.False(task.finished);

            task.Victory();
            Run(1.1f);
            Assert.True(task.finished);
        }
    }
}

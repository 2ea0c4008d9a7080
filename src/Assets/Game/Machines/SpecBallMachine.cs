/*
 * Calls BallCollection.SpecBallCheck every 500 ms through the MachineBase throttle.
 */
namespace Assets.Game.Machines
{
using Assets.Game.Machines.Base;
public class SpecBallMachine : MachineBase
{
    public SpecBallMachine() : base(500)
    {
    }

    protected override void OnUpdate()
    {
        Contracts.BallCollection.SpecBallCheck();
    }
}
}

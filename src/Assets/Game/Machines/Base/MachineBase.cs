/*
 * Base for periodic jobs: OnUpdate(now) runs the subclass step at most once per delayMs, and any
 * exception from the step is only logged.
 */
namespace Assets.Game.Machines.Base
{
using System;
using UnityEngine;
public abstract class MachineBase : IMachine
{
    private DateTime _prevUpdate;
    private int _delayMs;

    public MachineBase(int delayMs)
    {
        this._delayMs = delayMs;
    }

    public void OnUpdate(DateTime now)
    {
        if ((now - this._prevUpdate).TotalMilliseconds < this._delayMs)
        {
            return;
        }

        try
        {
            this.OnUpdate();
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }

        // The timestamp is set even after a failed step, so a failing step retries only after the
        // delay. The default start value lets the first call run.
        this._prevUpdate = now;
    }

    protected abstract void OnUpdate();
}
}

/*
 * Decides tries so that each window of _maxPercent tries yields exactly _percent successes. The
 * odds of each try are the successes still owed divided by the tries left, and any shortfall is
 * paid out once the window ends, before a new one starts.
 */
namespace Assets.Game.Enviroments
{
using System;

public class RandomPercent
{
    private int _percent;
    private int _goodTries;
    private int _maxPercent;
    private int _allTries;
    private Random _rnd = new Random();

    public RandomPercent(int percent) : this(percent, 100)
    {

    }

    public RandomPercent(int percent, int maxPercent)
    {
        this._percent = percent;
        this._maxPercent = maxPercent;
        this.BeginNew();
    }

    /// <summary>
    /// Replaces the generator with a seeded one and returns this, so it can be chained after the
    /// constructor.
    /// </summary>
    public RandomPercent SetSeed(int seed)
    {
        this._rnd = new Random(seed);
        return this;
    }

    private void BeginNew()
    {
        this._goodTries = 0;
        this._allTries = 0;
    }

    public bool IsGoodTry()
    {
        // A zero percent never succeeds and never counts tries.
        if (this._percent == 0)
        {
            return false;
        }

        // When the window is used up, owed successes are returned as true one per call, without
        // counting tries, before the counters reset.
        if (this._allTries >= this._maxPercent)
        {
            if (this._goodTries < this._percent)
            {
                this._goodTries++;
                return true;
            }

            this.BeginNew();
        }

        if (this._goodTries >= this._percent)
        {
            this._allTries++;
            return false;
        }

        // Example: with percent 30, max 100, 40 tries done and 10 good, chance = 20/60 = 0.333,
        // and Next(0,100) below 33.3 succeeds for values 0 to 33.
        var chance = (float)(this._percent - this._goodTries) / (this._maxPercent - this._allTries);
        this._allTries++;
        if (this._rnd.Next(0, this._maxPercent) < chance * this._maxPercent)
        {
            this._goodTries++;
            return true;
        }

        return false;
    }
}
}

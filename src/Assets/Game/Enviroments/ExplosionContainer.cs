/*
 * Keeps pools of ready-made explosion effects, one pool per effect kind, so that effects are
 * reused instead of created for each blast. Start fills the pools. Explosion takes the last item
 * from the matching pool, moves it to _playing and plays it. Update, gated by _wait, calls
 * CheckPlays, which returns each item whose particles have stopped to the pool chosen by its Type.
 * A pool only grows when it is empty and no finished effect can be reclaimed.
 */
namespace Assets.Game.Enviroments
{
using Assets.Game.Enums;
using Assets.Game.UI.Controls;
using System.Collections.Generic;
using UnityEngine;
public class ExplosionContainer : MonoBehaviour
{
    private Transform _tr;
    public GameObject ExplosionPrefub;
    public GameObject BombPrefub;
    public GameObject ElectroPrefub;
    public GameObject GlassesPrefub;
    public GameObject HitPrefub;
    /// <summary>
    /// Effects handed out by Explosion and not yet returned; CheckPlays is the only place items
    /// leave this list.
    /// </summary>
    private readonly List<ExplosionControl> _playing = new List<ExplosionControl>();
    private readonly List<ExplosionControl> _simples = new List<ExplosionControl>();
    private readonly List<ExplosionControl> _bombs = new List<ExplosionControl>();
    private readonly List<ExplosionControl> _electros = new List<ExplosionControl>();
    private readonly List<ExplosionControl> _glasses = new List<ExplosionControl>();
    private readonly List<ExplosionControl> _hits = new List<ExplosionControl>();

    /// <summary>
    /// Constructed with 350 and checked at the top of Update, so the scan of _playing only runs
    /// when Check returns true, not on every frame.
    /// </summary>
    private readonly CheckWait _wait = new CheckWait(350);

    private void Start()
    {
        // Prefill counts are 25 simple, 15 bomb, 25 electro, 25 Multy (glasses) and 25 None (hit)
        // effects.
        for (int i = 0; i < 25; i++)
        {
            this._simples.Add(this.CreateExplosion(SpecState.Simple));
        }

        for (int i = 0; i < 15; i++)
        {
            this._bombs.Add(this.CreateExplosion(SpecState.Bomb));
        }

        for (int i = 0; i < 25; i++)
        {
            this._electros.Add(this.CreateExplosion(SpecState.Electro));
        }

        for (int i = 0; i < 25; i++)
        {
            this._glasses.Add(this.CreateExplosion(SpecState.Multy));
        }

        for (int i = 0; i < 25; i++)
        {
            this._hits.Add(this.CreateExplosion(SpecState.None));
        }
    }

    private void Update()
    {
        if (!this._wait.Check())
        {
            return;
        }

        if (this._playing.Count > 0)
        {
            this.CheckPlays();
        }
    }

    public void Explosion(SpecState type, Vector3 position, Color color)
    {
        var list = this.GetList(type);
        // Only kinds outside the five pooled ones get here; the failure is reported and no effect
        // is shown.
        if (list == null)
        {
            Tools.GooglePlayAnalitics.HandleException(
                "From list is null",
                "Assets.Game.Enviroments.ExplosionContainer.Explosion (SpecState type, Vector3 position, Color color) BallContainer.AppendExplosion (Vector3 pos, SpecState spec) Assets.Game.Contracts.JointCollection.RenderAsDead (SpecState sourceState, Boolean isNotVisible) Assets.Game.Enviroments.BottomWall.OnTriggerEnter2D (UnityEngine.Collider2D collider)",
                LogType.Exception);
            return;
        }

        // Destroyed Unity objects compare equal to null, so dead entries at the end are dropped to
        // make sure the pick below is a live instance; only the end of the list is checked.
        while (list.Count > 0 && list[list.Count - 1] == null)
        {
            list.RemoveAt(list.Count - 1);
        }

        // On an empty pool, finished effects are reclaimed first and an instance is created only
        // if that frees none. Example: a 16th bomb requested while all 15 still play creates one
        // more, which later returns and leaves the bomb pool at 16.
        if (list.Count == 0)
        {
            this.CheckPlays();
            if (list.Count == 0)
            {
                list.Add(this.CreateExplosion(type));
            }
        }

        // The item is registered in _playing before Play so that CheckPlays can later return it to
        // its pool.
        var item = list[list.Count - 1];
        this._playing.Add(item);
        list.RemoveAt(list.Count - 1);
        item.Play(position, color);
    }

    private void CheckPlays()
    {
        // After RemoveAt the index is stepped back, so the element that shifts into slot i is
        // still checked.
        for (int i = 0; i < this._playing.Count; i++)
        {
            var item = this._playing[i];
            // Null entries and effects still emitting particles stay in _playing.
            if (item == null || item.IsParticlePlaying())
            {
                continue;
            }

            // An item whose Type has no case here is removed from _playing without going back to
            // any pool.
            switch (item.Type)
            {
                case SpecState.Simple:
                    _simples.Add(item);
                    break;
                case SpecState.Bomb:
                    _bombs.Add(item);
                    break;
                case SpecState.Electro:
                    _electros.Add(item);
                    break;
                case SpecState.Multy:
                    _glasses.Add(item);
                    break;
                case SpecState.None:
                    _hits.Add(item);
                    break;
            }

            this._playing.RemoveAt(i);
            i--;
        }
    }

    /// <summary>
    /// Maps each pooled kind to its list; any other kind returns null, which Explosion reports.
    /// </summary>
    private List<ExplosionControl> GetList(SpecState type)
    {
        switch (type)
        {
            case SpecState.Electro:
                return this._electros;
            case SpecState.Bomb:
                return this._bombs;
            case SpecState.Simple:
                return this._simples;
            case SpecState.Multy:
                return this._glasses;
            case SpecState.None:
                return this._hits;
        }

        Debug.Log(type);
        return null;
    }

    /// <summary>
    /// The transform is cached on whichever call comes first. The prefab is instantiated under this
    /// container, and its ExplosionControl component is returned.
    /// </summary>
    private ExplosionControl CreateExplosion(SpecState type)
    {
        if (this._tr == null)
        {
            this._tr = base.gameObject.transform;
        }

        var obj = (GameObject)Instantiate(this.GetPrefab(type));
        obj.transform.SetParent(this._tr);
        return obj.GetComponent<ExplosionControl>();
    }

    /// <summary>
    /// Uses the same kind-to-slot mapping as GetList, so each pool is filled from its matching
    /// prefab; keep the two switches consistent.
    /// </summary>
    private GameObject GetPrefab(SpecState type)
    {
        switch (type)
        {
            case SpecState.Electro:
                return this.ElectroPrefub;
            case SpecState.Bomb:
                return this.BombPrefub;
            case SpecState.Simple:
                return this.ExplosionPrefub;
            case SpecState.Multy:
                return this.GlassesPrefub;
            case SpecState.None:
                return this.HitPrefub;
        }

        Debug.Log(type);
        return null;
    }
}
}

/*
 * A Unity component for one ball. It restores the ball from a BallInfo record and saves it back,
 * switches its physics between the field and the queue, and links it to touching balls with spring
 * joints. Deserialize calls SetPosition, which caches components, sets sizes and sprites, and
 * applies the special state. It then calls SetLayer, which sets mass, gravity and parenting for
 * each mode. When balls on the Balls layer touch, OnTriggerEnter2D finds the other ball through
 * its numeric object name and calls AppendJoint. AppendJoint links the two balls, kills some of
 * them, and passes match counts to the shared BallContainer singleton.
 */
using System;
using System.Collections;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Machines;
using Assets.Game.Queue;
using UnityEngine;
using Random = UnityEngine.Random;

public class Ball : MonoBehaviour
{
    private GameObject _selected;

    private CircleCollider2D _realCollider;
    private CircleCollider2D _jointCollider;
    public Transform _tr;
    public Rigidbody2D _rb;
    private TrailRenderer _trailRenderer;
    private SpriteRenderer _sprite;
    private SpriteRenderer _bombSprite;

    /// <summary>
    /// Set when Deserialize runs; for 800 ms after that, AppendJoint treats contacts as silent, so
    /// it plays no hit sounds and passes false to HitJoint.
    /// </summary>
    private DateTime _deserializeTime;
    private DateTime _prevCheckDistanse;

    public JointCollection Joints;
    public bool IsKinematic;
    private bool _isBombChecked;

    public int Id;
    public int TypeId;
    public DateTime UpdatedTime;
    public BallState State;
    public SpecState SpecState;
    public bool IsFromQueue;
    public int BallSize;
    public bool IsDeadAsElectro;
    public Vector2 CurrentDirection;
    public bool IsForseSpecBall;
    public GameObject SpecBomb;
    public GameObject SpecElectro;
    public Transform DrawTr;
    private bool _isFreezed;
    /// <summary>
    /// Velocity stored by SetFreeze(true) and restored by SetFreeze(false).
    /// </summary>
    private Vector3 _frVelocity;
    private RaycastHit2D[] _raycastHits;
    public bool IsFieldSize;
    public Color BallColor;
    public Color ShadowColor;

    public void Deserialize(Transform parent, BallInfo info, int ballSize)
    {
        TypeId = info.TypeId;
        State = info.State;

        // Balls in the Game state go under the given parent, and all other balls go under the
        // queue board. For Queue-layer balls, z is raised by 50 here because SetLayer(Queue)
        // lowers it by 50. For example, a saved z of -50 becomes 0 here and -50 again after
        // SetLayer.
        if (info.State == BallState.Game)
            SetPosition(parent, info.Position, ballSize, BallContainer.Instanse.Colors[info.TypeId], BallContainer.Instanse.ShadowColors[info.TypeId], info.SpecState);
        else if (info.LayerType == LayerType.Queue)
            SetPosition(QueueBoard.Instanse.transform, info.Position - new Vector3(0, 0, -50), ballSize, BallContainer.Instanse.Colors[info.TypeId], BallContainer.Instanse.ShadowColors[info.TypeId], info.SpecState);
        else
            SetPosition(QueueBoard.Instanse.transform, info.Position, ballSize, BallContainer.Instanse.Colors[info.TypeId], BallContainer.Instanse.ShadowColors[info.TypeId], info.SpecState);

        // This must follow SetPosition because the Queue case shifts z and the Balls case
        // reparents the transform.
        SetLayer(info.LayerType);

        CurrentDirection = info.CurrentDirection;
        Id = info.Id;

        _isBombChecked = info.IsBombChecked;
        IsDeadAsElectro = info.IsDeadAsElectro;
        IsForseSpecBall = info.IsForseSpecBall;
        IsFromQueue = info.IsFromQueue;
        IsKinematic = info.IsKinematic;

        // Restored after SetLayer, which forces isKinematic on for the Queued and Queue layers.
        // The velocity is also set after SetPosition, which zeroes it.
        _rb.isKinematic = info.IsRbKinematic;
        UpdatedTime = DateTime.Now;

        _rb.velocity = info.Velocity;

        // OnTriggerEnter2D parses this name back into an index into BallCollection.Balls.
        name = Id.ToString();

        _deserializeTime = DateTime.Now;
    }

    public BallInfo Serialize()
    {
        var info = new BallInfo();
        info.CurrentDirection = CurrentDirection;
        info.Id = Id;
        info.IsBombChecked = _isBombChecked;
        info.IsDeadAsElectro = IsDeadAsElectro;
        info.IsForseSpecBall = IsForseSpecBall;
        info.IsFromQueue = IsFromQueue;
        info.IsKinematic = IsKinematic;
        info.IsRbKinematic = _rb.isKinematic;
        // This cast depends on the Unity layer numbers equalling the LayerType values, and
        // SetLayer writes them that way.
        info.LayerType = (LayerType)gameObject.layer;
        info.Position = _tr.position;
        info.SpecState = SpecState;
        info.State = State;
        info.TypeId = TypeId;
        info.Velocity = _rb.velocity;

        return info;
    }

    public bool IsZeroVelocity()
    {
        // A speed below 0.1 counts as stopped.
        return Vector2.Distance(_rb.velocity, Vector2.zero) < 0.1f;
    }

    public Vector3 GetWorldPosition()
    {
        return _tr.position;
    }

    /// <summary>
    /// Shows the on or off sprite for the current flag and then inverts the flag, so repeated calls
    /// alternate. States other than Bomb and Electro return without touching the flag.
    /// </summary>
    public void CheckState()
    {
        switch (SpecState)
        {
            case SpecState.Bomb:
                _bombSprite.sprite = _isBombChecked ? BallContainer.Instanse.BombSpriteOn : BallContainer.Instanse.BombSpriteOff;
                break;
            case SpecState.Electro:
                _bombSprite.sprite = _isBombChecked ? BallContainer.Instanse.ElectoSpriteOn : BallContainer.Instanse.ElectoSpriteOff;
                break;
            default:
                return;
        }

        _isBombChecked = !_isBombChecked;
    }

    public void SetSpecState(SpecState state)
    {
        // Components may not be cached yet when this is the first call on a fresh ball.
        CheckCaches();

        if (SpecBomb.activeSelf)
            SpecBomb.SetActive(false);

        if (SpecElectro.activeSelf)
            SpecElectro.SetActive(false);

        switch (state)
        {
            case SpecState.SpecBomb:
            case SpecState.SpecElectro:
                _bombSprite.enabled = false;
                // SpecBomb and SpecElectro share sprite index 7, and Multy uses index 8. All other
                // states use the sprite at TypeId.
                _sprite.sprite = BallContainer.Instanse.BallSprites[7];

                if (state == SpecState.SpecBomb)
                    SpecBomb.SetActive(true);
                else
                    SpecElectro.SetActive(true);
                break;
            case SpecState.Multy:
                _bombSprite.enabled = false;
                _sprite.sprite = BallContainer.Instanse.BallSprites[8];
                break;
            case SpecState.Bomb:
            case SpecState.Electro:
                _bombSprite.enabled = true;
                _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
                break;
            default:
                _bombSprite.enabled = false;
                _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
                break;
        }

        // Set before CheckState, which reads it. For Bomb and Electro this call also inverts
        // _isBombChecked.
        SpecState = state;

        CheckState();
    }

    public void SetFreeze(bool freeze)
    {
        _isFreezed = freeze;
        // The flag is stored in every case, but the body is changed only for non-kinematic balls
        // in the Game state.
        if (State == BallState.Game && !IsKinematic)
        {
            if (freeze)
            {
                _frVelocity = _rb.velocity;
                _rb.isKinematic = true;
            }
            else
            {
                _rb.isKinematic = false;
                _rb.velocity = _frVelocity;
            }
        }
    }

    public void PlayHit()
    {
        BallContainer.Instanse.Explosions.Explosion(SpecState.None, _tr.position,BallColor);
    }

    public void SetAsSelected(bool isSelected)
    {
        _selected.SetActive(isSelected);
    }

    /// <summary>
    /// Only types below 7 take part in colour matching and Multy conversion.
    /// </summary>
    public bool IsSimpleBall()
    {
        return TypeId < 7;
    }

    public void SetQueueJointSize()
    {
        IsFieldSize = false;
        // For a BallSize of 33 the queue radius is about 11.4, while SetFieldJointSize gives about
        // 20.
        _jointCollider.radius = BallSize/2.9f;
    }

    public void SetFieldJointSize(bool onFired = false, Ball otherBall = null)
    {
        IsFieldSize = true;
        _jointCollider.radius = BallSize/1.65f;

        // On firing, the ball snaps to exactly BallSize from otherBall along the line between
        // their centres. It then joins every ball whose half distance is within the joint radius.
        // With a BallSize of 33 that is any centre closer than about 40.
        if (onFired)
        {
            if (otherBall != null)
            {
                var dir = (_tr.position - otherBall._tr.position).normalized;
                var nextPos = otherBall._tr.position + dir*BallSize;
                _tr.position = nextPos;
            }

            foreach (var ball in BallCollection.Balls)
            {
                if (ball == null)
                    continue;

                if (ball.Id == Id)
                    continue;

                var dist = Vector2.Distance(_tr.position, ball._tr.position)/2f;
                if (dist > _jointCollider.radius)
                    continue;

                if(Joints.ContainsJoint(ball.Id))
                    continue;

                AppendJoint(ball);
            }
        }
    }

    /// <summary>
    /// Returns true only when a new joint pair was created.
    /// </summary>
    public bool AppendJoint(Ball ball)
    {
        if(ball == null || !ball.gameObject.activeSelf || !gameObject.activeSelf)
        {
            Debug.Log("Ball not found or disabled");
            return false;
        }

        if(gameObject.layer != (int) LayerType.Balls || ball.gameObject.layer != (int) LayerType.Balls)
            return false;

        if(ball.IsFromQueue)
            return false;

        // Kept so that the empty-hit sound can still play after IsFromQueue is cleared below.
        var disabled = IsFromQueue;

        if (IsFromQueue)
        {
            IsFromQueue = false;
            UpdatedTime = DateTime.Now;
            // On its first contact, a ball fresh from the queue loses a quarter of its speed.
            _rb.velocity *= 0.75f;
        }

        if (QueueBoard.Instanse.IsBallReady)
        {
            // While QueueBoard reports a ready ball and neither ball is kinematic, a TypeId 9 ball
            // on either side is killed through its joints instead of being linked.
            if (TypeId == 9 && !IsKinematic && !ball.IsKinematic)
            {
                SpecState _;
                Vector2 __;
                int ___;
                Joints.SetAsDied(out _, out __, out ___);
                AudioHelper.PlayGlassCrash();
                return false;
            }

            if (ball.TypeId == 9 && !IsKinematic && !ball.IsKinematic)
            {
                SpecState _;
                Vector2 __;
                int ___;
                ball.Joints.SetAsDied(out _, out __, out ___);
                AudioHelper.PlayGlassCrash();
                return false;
            }
        }

        if (Joints.ContainsJoint(ball.Id))
            return false;

        // Each ball owns six SpringJoint2D components, made in CheckCaches. Any side that is
        // already full is killed, and the game checks for its end.
        if (Joints.JointCount >= 6 || ball.Joints.JointCount >= 6)
        {
            SpecState _;
            Vector2 __;
            int ___;
            if (Joints.JointCount >= 6)
                Joints.SetAsDied(out _, out __, out ___);

            if (ball.Joints.JointCount >= 6)
                ball.Joints.SetAsDied(out _, out __, out ___);

            DestroyBallMachine.Instanse.CheckEndGame(false);
            return false;
        }

        // True once more than 800 ms have passed since the last Deserialize.
        var hitFlag = (DateTime.Now - _deserializeTime).TotalMilliseconds  > 800;

        _rb.fixedAngle = true;
        ball._rb.fixedAngle = true;
        _trailRenderer.enabled = false;
        ball._trailRenderer.enabled = false;
        // Both sides record the joint. Only the ball that starts the join passes true.
        Joints.AppendJoint(ball, ball._rb, true);
        ball.Joints.AppendJoint(this, _rb, false);

        // Special bomb and electro balls die on their first joint.
        if (SpecState == SpecState.SpecBomb || SpecState == SpecState.SpecElectro)
        {
            State = BallState.Dead;
            UpdatedTime = DateTime.Now;
        }
        else
        {
            if (TypeId == ball.TypeId && IsSimpleBall())
            {
                if (!IsKinematic)
                {
                    // HitJoint returns a count. Above 2, both balls get the field joint radius
                    // before the delete request, which also pulls in their new neighbours.
                    var hits= Joints.HitJoint(hitFlag);

                    if (hits > 2)
                    {
                        if (!IsFieldSize || !ball.IsFieldSize)
                        {
                            if (!IsFieldSize)
                            {
                                QueueBoard.Instanse.RemoveFromForcedBall(this);
                                SetFieldJointSize(true, ball);
                            }

                            if (!ball.IsFieldSize)
                            {
                                QueueBoard.Instanse.RemoveFromForcedBall(ball);
                                ball.SetFieldJointSize(true, this);
                            }
                        }
                    }

                    // The count is passed on whatever its size, and BallContainer decides whether
                    // to delete.
                    BallContainer.Instanse.TryAppendToDelete(hits, this);
                    if(hitFlag)
                        AudioHelper.PlaySound(SoundType.Hit);
                }
            }
            else
            {
                // A mismatched contact makes a sound only for a ball that just left the queue, and
                // only after the 800 ms window.
                if (disabled && hitFlag)
                    AudioHelper.PlaySound(SoundType.HitEmpty);
            }
        }

        return true;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (gameObject.layer != (int) LayerType.Balls)
            return;

        int id;
        // Colliders whose names are not integers, or are outside the array bounds, are ignored.
        if (!int.TryParse(collider.name, out id))
            return;

        if (id < 0 || id >= BallCollection.Balls.Length)
            return;

        var ball = BallCollection.Balls[id];
        if (ball == null)
        {
            Debug.Log("Ball is null " + collider.name + " " + gameObject.name);
            return;
        }

        // The Multy ball takes the simple ball's type before AppendJoint, so the colour comparison
        // sees the new type.
        if (ball.SpecState == SpecState.Multy && IsSimpleBall())
        {
            ball.SetMulty(TypeId);
        }
        else if (SpecState == SpecState.Multy && ball.IsSimpleBall())
        {
            SetMulty(ball.TypeId);
        }

        AppendJoint(ball);
    }

    private void SetMulty(int typeId)
    {
        TypeId = typeId;
        // Only the main sprite is replaced. The bomb sprite keeps its current enabled state.
        SpecState = SpecState.Simple;
        _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
    }

    /// <summary>
    /// Runs the match count again with silent hits for a simple ball and sends the result to
    /// BallContainer.
    /// </summary>
    public void CheckKineticBalls()
    {
        if (!IsSimpleBall())
            return;

        BallContainer.Instanse.TryAppendToDelete(Joints.HitJoint(false), this);


    }

    /// <summary>
    /// Looks up components and child objects by path only once each. Both colliders are filled
    /// together, guarded by the one null check.
    /// </summary>
    private void CheckCaches()
    {
        if (_rb == null)
            _rb = gameObject.GetComponent<Rigidbody2D>();

        if (_tr == null)
            _tr = gameObject.transform;

        if (_selected == null)
            _selected = _tr.FindChild("Selected").gameObject;

        if (_sprite == null)
            _sprite = _tr.FindChild("draw/sprite").GetComponent<SpriteRenderer>();

        if (_bombSprite == null)
            _bombSprite = _tr.FindChild("draw/bomb").GetComponent<SpriteRenderer>();

        if (_trailRenderer == null)
            _trailRenderer = _tr.GetComponent<TrailRenderer>();

        if (_realCollider == null)
        {
            // The root collider's radius is the joint range set by the Set*JointSize methods. The
            // child collider's radius is the body size.
            _jointCollider = _tr.GetComponent<CircleCollider2D>();
            _realCollider = _tr.FindChild("wallcollision").GetComponent<CircleCollider2D>();
        }

        if (Joints == null)
        {
            // Six disabled joints are added once and handed to JointCollection. The six-joint
            // limit in AppendJoint matches this count.
            var joints = new SpringJoint2D[6];
            for (int i = 0; i < joints.Length; i++)
            {
                var joint = _tr.gameObject.AddComponent<SpringJoint2D>();
                joint.enabled = false;
                joints[i] = joint;
            }
            Joints = new JointCollection(this, _tr, joints);
        }
    }

    public Vector2 GetRbVelocity()
    {
        return _rb.velocity;
    }

    /// <summary>
    /// Only the horizontal component is mirrored.
    /// </summary>
    public void PhysReflection()
    {
        CurrentDirection = new Vector2(CurrentDirection.x*-1, CurrentDirection.y);
    }

    /// <summary>
    /// Works in screen space. The direction is from the ball towards the given point and is
    /// normalised, so launches with a y of 0.1 or less are refused. For example, the direction
    /// (0.995, 0.0998) returns false and leaves the ball unchanged.
    /// </summary>
    public bool Force(Camera gameCamera, Vector3 screenPositionFrom)
    {
        var ownerScreenPosition = gameCamera.WorldToScreenPoint(_tr.position);
        var dir = (screenPositionFrom - ownerScreenPosition).normalized;
        if (dir.y <= 0.1f)
            return false;

        SetLayer(LayerType.Balls);
        BallCollection.AppendGameCount();
        AudioHelper.PlaySound(SoundType.Splash);

        State = BallState.Game;
        SetAsKinematic(false, false);
        CurrentDirection = dir;
        _trailRenderer.enabled = true;

        // A TypeId 7 ball becomes Dark and joins its neighbours at once.
        if (TypeId == 7)
        {
            State = BallState.Dark;
            SetFieldJointSize(true);
        }

        return true;
    }

    public void SetLayer(LayerType type)
    {
        CheckCaches();
        gameObject.layer = (int) type;

        switch (type)
        {
            case LayerType.Balls:
                _rb.mass = 1f;
                _rb.gravityScale = 24f;
                _rb.fixedAngle = true;
                _tr.localScale = new Vector3(1, 1, 1);
                _tr.rotation = Quaternion.identity;
                // The scale is set again after reparenting, so the local scale is 1 under the
                // container.
                _tr.SetParent(BallContainer.Instanse._tr);
                _tr.localScale = Vector3.one;
                // The child collider goes to layer 13 on the field, and to the mode's own layer
                // otherwise.
                _realCollider.gameObject.layer = 13;
                _sprite.sortingOrder = 3;
                break;
            case LayerType.Queued:
                _rb.mass = 6f;
                _rb.gravityScale = 16f;
                _rb.fixedAngle = true;
                _rb.isKinematic = true;
                _tr.localScale = new Vector3(1, 1, 1);
                _tr.rotation = Quaternion.identity;
                // A queued ball is moved to the queue's ball source and uses the smaller queue
                // joint radius.
                _tr.position = QueueBoard.Instanse.BallSource.position;
                _realCollider.gameObject.layer = (int) type;
                _sprite.sortingOrder = 4;
                SetQueueJointSize();
                break;
            case LayerType.Queue:
                _rb.mass = 1f;
                _tr.localScale = new Vector3(0.68f, 0.68f, 0.68f);
                _rb.gravityScale = -100f;
                _tr.rotation = Quaternion.identity;
                _rb.fixedAngle = false;
                _rb.isKinematic = true;

                // Every call lowers z by 50, and Deserialize offsets this for saved Queue balls.
                _tr.position = _tr.position + new Vector3(0, 0, -50);

                _realCollider.gameObject.layer = (int) type;
                _sprite.sortingOrder = 5;
                break;
        }
    }

    public void SetAsKinematic(bool isKinematic, bool isFake = false)
    {
        CheckCaches();
        // With isFake true, only the flag changes and the rigidbody keeps its current kinematic
        // setting.
        if (!isFake)
            _rb.isKinematic = isKinematic;

        IsKinematic = isKinematic;
    }

    public void SetPosition(Vector3 pos)
    {
        _tr.position = pos;
    }

    public void RefreshColors()
    {
    }

    public void OnJointChanged()
    {
       
    }

    /// <summary>
    /// State must be set before this call, because IsFromQueue is derived from it, as Deserialize
    /// does. The field joint radius is applied without onFired, so no joints are formed here.
    /// </summary>
    public void SetPosition(Transform parent, Vector3 pos, int ballSize, Color ballColor, Color shadowColor, SpecState specState)
    {
        CheckCaches();
        SetAsSelected(false);
        BallSize = ballSize;
        IsFromQueue = State == BallState.Queue;
        BallColor = ballColor;
        ShadowColor = shadowColor;
        _tr.SetParent(parent);
        _tr.localScale = Vector3.one;

        // The body collider's radius is half of ballSize.
        _realCollider.radius = ballSize/2f;
        _rb.velocity = Vector3.zero;
        SetFieldJointSize();

        _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];

        RefreshColors();
        SetPosition(pos);
        // Runs last, so its sprite choice replaces the TypeId sprite set above.
        SetSpecState(specState);
    }

    public void SetRotation(Quaternion rotation)
    {
        _tr.rotation = rotation;

    }
}

/*
 * Chooses and steps sprite clips each frame from the motor's grounded state, plane velocity and
 * input. Death overrides everything until ClearDeath. An armed landing crouch runs to its last
 * frame and holds before normal selection resumes. Otherwise the astronaut jumps when airborne,
 * runs above a small plane speed and idles below it, with Play switching clips and Advance
 * stepping frames.
 */
using UnityEngine;

namespace GraviJump.Gameplay.Player
{
    /// <summary>
    /// Drives the SpriteRenderer with frames from the red astronaut sheets, independently of
    /// gravity rotation (the renderer lives on the stay-upright visual pivot).
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(PlayerMotor))]
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class PlayerAnimator : MonoBehaviour
    {
        [Header("Frames (sliced from the Dude_Monster sheets)")]
        [SerializeField] private Sprite[] _idle;
        [SerializeField] private Sprite[] _run;
        [SerializeField] private Sprite[] _jump;
        [SerializeField] private Sprite[] _death;
        [SerializeField] private Sprite[] _land;

        [Header("Frame rates")]
        [SerializeField] private float _idleFps = 6f;
        [SerializeField] private float _runFps = 12f;
        [SerializeField] private float _jumpFps = 11f;
        [SerializeField] private float _deathFps = 10f;
        [SerializeField] private float _landFps = 12f;

        [Tooltip("Hold the final landing frame (e.g. the hand-on-ground crouch) this long before standing up.")]
        [SerializeField] private float _landHoldSeconds = 0.45f;

        [Tooltip("Extra beat to hold the final death frame before respawn (seconds).")]
        [SerializeField] private float _deathHold = 0.35f;

        private SpriteRenderer _sr;
        private PlayerMotor _motor;
        private Rigidbody2D _rb;

        /// <summary>
        /// Playback state for the current clip: _timer holds fractional frames accumulated by
        /// Advance, and _index stays on the last frame of a non-looping clip.
        /// </summary>
        private Sprite[] _clip;
        private float _fps;
        private bool _loop;
        private int _index;
        private float _timer;
        private bool _landing;
        private bool _wasGrounded = true;
        /// <summary>
        /// ArmLanding sets _armed and the next ground contact consumes it; _wasGrounded detects
        /// that contact as a false-to-true edge.
        /// </summary>
        private bool _armed;
        private float _landHoldTimer;

        public bool IsDead { get; private set; }

        private void Awake()
        {
            _sr = GetComponent<SpriteRenderer>();
            _motor = GetComponent<PlayerMotor>();
            _rb = GetComponent<Rigidbody2D>();
            Play(_idle, _idleFps, true);
        }

        private void Update()
        {
            if (IsDead)
            {
                Advance();
                return;
            }

            bool grounded = _motor.IsGrounded;

            // One-shot landing crouch; interrupted only by death.
            if (_landing)
            {
                Advance();
                // The hold timer only starts once the final land frame shows, so total crouch time
                // is the clip's play time plus _landHoldSeconds.
                bool atEnd = _clip == _land && _index >= _land.Length - 1;
                if (atEnd)
                {
                    _landHoldTimer += Time.deltaTime;
                    if (_landHoldTimer >= _landHoldSeconds)
                    {
                        _landing = false;
                    }
                }
                // Tracking grounded here keeps the edge detector current, so finishing the crouch
                // on the ground does not count as a new landing.
                _wasGrounded = grounded;
                return;
            }

            if (grounded && !_wasGrounded && _armed)
            {
                _armed = false;
                _landing = true;
                _landHoldTimer = 0f;
                Play(_land, _landFps, loop: false);
                _wasGrounded = grounded;
                return;
            }
            _wasGrounded = grounded;

            // Speed along the current ground plane = bipedal locomotion regardless of down/up/side gravity.
            Vector2 gravity = _motor.CurrentGravity.ToVector2();
            // A quarter turn of gravity gives the walking direction: Down (0,-1) yields (1,0), Up
            // (0,1) yields (-1,0), the same frame PlayerMotor uses.
            Vector2 planeTangent = new Vector2(-gravity.y, gravity.x);
            float planeSpeed = Vector2.Dot(_rb.linearVelocity, planeTangent);

            // Flip with the planar input so the astronaut always faces the move direction
            // ("head" tracks travel from the player's point of view when upside down).
            float inputSpeed = Vector2.Dot(_motor.MoveIntent, planeTangent);
            // Input within 0.1 of zero leaves flipX as it was, so a standing astronaut keeps
            // facing its last direction.
            if (Mathf.Abs(inputSpeed) > 0.1f)
            {
                _sr.flipX = inputSpeed < 0f;
            }

            if (!_motor.IsGrounded)
            {
                // Play returns early for the clip already playing, so calling it every frame never
                // restarts a clip; the non-looping jump clip stops on its last frame for the rest
                // of the airborne stretch.
                Play(_jump, _jumpFps, loop: false);
            }
            else if (Mathf.Abs(planeSpeed) > 0.3f)
            {
                Play(_run, _runFps, loop: true);
            }
            else
            {
                Play(_idle, _idleFps, loop: true);
            }

            Advance();
        }

        private void Play(Sprite[] clip, float fps, bool loop)
        {
            if (clip == null || clip.Length == 0 || clip == _clip)
            {
                return;
            }
            _clip = clip;
            _fps = fps;
            _loop = loop;
            _index = 0;
            _timer = 0f;
            _sr.sprite = clip[0];
        }

        private void Advance()
        {
            if (_clip == null || _clip.Length == 0)
            {
                return;
            }

            _timer += Time.deltaTime * _fps;
            // Loops so one long frame can step several sprites: at 12 fps a 0.1 s delta adds 1.2,
            // advancing one sprite and carrying 0.2.
            while (_timer >= 1f)
            {
                _timer -= 1f;
                if (_index < _clip.Length - 1)
                {
                    _index++;
                }
                else if (_loop)
                {
                    _index = 0;
                }
                _sr.sprite = _clip[_index];
            }
        }

        /// <summary>Play the death frames; returns how long the actor should remain frozen.</summary>
        public float PlayDeath()
        {
            IsDead = true;
            _landing = false;
            _armed = false;
            _landHoldTimer = 0f;

            if (_death != null && _death.Length > 0)
            {
                // Clip fields are set directly rather than through Play; Update keeps advancing
                // this clip while IsDead is true.
                _clip = _death;
                _fps = _deathFps;
                _loop = false;
                _index = 0;
                _timer = 0f;
                _sr.sprite = _death[0];
                // Freeze time is the clip's play time plus the hold, e.g. 8 frames at 10 fps gives
                // 0.8 + 0.35 = 1.15 s.
                return _death.Length / _deathFps + _deathHold;
            }
            return _deathHold;
        }

        public void ClearDeath()
        {
            IsDead = false;
            // Clearing _clip defeats Play's same-clip check, so idle always restarts from its
            // first frame.
            _clip = null;
            Play(_idle, _idleFps, loop: true);
        }

        /// <summary>Next settle onto the ground plays the landing crouch (cleared by landing or death).</summary>
        public void ArmLanding()
        {
            // With no landing frames the request is dropped, so a crouch never starts on an empty
            // clip.
            if (_land != null && _land.Length > 0)
            {
                _armed = true;
            }
        }
    }
}

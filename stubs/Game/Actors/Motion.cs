// Stand-in for the game (CharacterMotor, CharacterDirection, InputBankTest): plain replacement written for MystMod's host; not the real code.
using UnityEngine;

namespace RoR2
{
    // No physics engine: the ground is the plane y = 0. Each fixed step the horizontal velocity moves toward
    // moveDirection * body.moveSpeed at body.acceleration (a quarter of it in the air), gravity pulls while airborne,
    // then the transform moves by velocity * dt plus rootMotion, and stops on the ground plane.
    public class CharacterMotor : MonoBehaviour
    {
        public const float gravity = -30f;
        public Vector3 velocity;
        public Vector3 rootMotion;
        public Vector3 moveDirection;
        public float mass = 100f;
        public float airControl = 0.25f;
        public bool useGravity = true;
        public bool disableAirControlUntilCollision;
        public int jumpCount;

        public bool isGrounded => transform.position.y <= 0.001f && velocity.y <= 0f;

        public void ApplyForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false)
        {
            velocity += force / Mathf.Max(mass, 0.0001f);
            if (disableAirControlUntilCollision) this.disableAirControlUntilCollision = true;
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            CharacterBody body = GetComponent<CharacterBody>();
            bool grounded = isGrounded;
            if (grounded) { jumpCount = 0; disableAirControlUntilCollision = false; }
            if (grounded || !disableAirControlUntilCollision)
            {
                Vector3 wish = new Vector3(moveDirection.x, 0f, moveDirection.z);
                if (wish.sqrMagnitude > 1f) wish = wish.normalized;
                wish *= body ? body.moveSpeed : 7f;
                float accel = (body ? body.acceleration : 80f) * (grounded ? 1f : airControl);
                Vector3 flat = Vector3.MoveTowards(new Vector3(velocity.x, 0f, velocity.z), wish, accel * dt);
                velocity.x = flat.x;
                velocity.z = flat.z;
            }
            if (!grounded && useGravity) velocity.y += gravity * dt;
            Vector3 pos = transform.position + velocity * dt + rootMotion;
            rootMotion = Vector3.zero;
            if (pos.y <= 0f && velocity.y <= 0f) { pos.y = 0f; velocity.y = 0f; }
            transform.position = pos;
        }
    }

    // The facing of the body: forward turns targetTransform (the body itself when none is set); each fixed step it
    // turns at turnSpeed toward moveVector.
    public class CharacterDirection : MonoBehaviour
    {
        public Transform targetTransform;
        public Vector3 moveVector;
        public float turnSpeed = 720f;
        private float yaw;

        private void Awake()
        {
            if (!targetTransform) targetTransform = transform;
            Vector3 f = targetTransform.forward;
            yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
        }

        public Vector3 forward
        {
            get => Quaternion.Euler(0f, yaw, 0f) * Vector3.forward;
            set
            {
                if (new Vector3(value.x, 0f, value.z).sqrMagnitude < 1e-8f) return;
                yaw = Mathf.Atan2(value.x, value.z) * Mathf.Rad2Deg;
                Apply();
            }
        }

        private void Apply()
        {
            Transform t = targetTransform ? targetTransform : transform;
            t.rotation = Quaternion.Euler(0f, yaw, 0f);
        }

        private void FixedUpdate()
        {
            if (new Vector3(moveVector.x, 0f, moveVector.z).sqrMagnitude < 1e-8f) return;
            float wanted = Mathf.Atan2(moveVector.x, moveVector.z) * Mathf.Rad2Deg;
            float step = turnSpeed * Time.fixedDeltaTime;
            yaw += Mathf.Clamp(Mathf.DeltaAngle(yaw, wanted), -step, step);
            Apply();
        }
    }

    // What the body's controller wants. The host (or a BaseAI) sets moveVector, aimDirection and the buttons' `down`;
    // at the end of each frame every button's wasDown follows down, so justPressed is true for one frame.
    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down;
            public bool wasDown;
            public bool justPressed => down && !wasDown;
            public void PushState(bool newState) { wasDown = down; down = newState; }
        }

        public ButtonState skill1, skill2, skill3, skill4, jump, sprint, interact, activateEquipment;
        public Vector3 moveVector;
        public Vector3 aimDirection = Vector3.forward;

        public Vector3 aimOrigin { get { CharacterBody b = GetComponent<CharacterBody>(); return b ? b.aimOrigin : transform.position; } }
        public Ray GetAimRay() => new Ray(aimOrigin, aimDirection);

        public bool CheckAnyButtonDown() => On.RoR2.InputBankTest.InvokeCheckAnyButtonDown(this, self => self.AnyButtonDown());

        private bool AnyButtonDown() => skill1.down || skill2.down || skill3.down || skill4.down || jump.down || sprint.down || interact.down || activateEquipment.down;

        private void LateUpdate()
        {
            skill1.wasDown = skill1.down; skill2.wasDown = skill2.down; skill3.wasDown = skill3.down; skill4.wasDown = skill4.down;
            jump.wasDown = jump.down; sprint.wasDown = sprint.down; interact.wasDown = interact.down; activateEquipment.wasDown = activateEquipment.down;
        }
    }
}

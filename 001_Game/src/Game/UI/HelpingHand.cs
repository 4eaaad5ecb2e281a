/*
 * Tutorial pointer instantiated from a Prefabs/Tutorial prefab, parented to the given root or the
 * UI manager's front container and kept at zero scale until its delay passes, then scaled up with
 * its animation played. It either stays at a fixed local position or follows a target plus offset
 * every frame. Both factories return null when the "helpingHand" feature is off, so callers must
 * check the result.
 */
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using Game.Facades;
using Game.Utils;
using Garvotor.UI;

namespace Game.UI
{
    public class HelpingHand : MonoBehaviour
    {
        public Animator animator;

        private Transform _target;
        private Camera _cam;
        private float _delay = 0f;
        private float _elapsedTime = 0f;
        private bool _initialized = false;
        private bool _removed = false;
        private Vector3 _offset = Vector3.zero;
        private string _anim;        

        /// <summary>
        /// Fixed variant: position is a local position under the parent.
        /// </summary>
        public static HelpingHand Create(string asset, string anim, Vector3 position, float delay = 0f, Transform root = null )
        {
            if( AbstractFacade<FeatureService>.Instance.IsFeatureEnable( "helpingHand" ) )
	        {
                GameObject instance = GameObject.Instantiate( AssetsManager.LoadPrefab( "Prefabs/Tutorial/" + asset ) );
                HelpingHand helpingHand = instance.GetComponent<HelpingHand>();
                helpingHand.Init( anim, position, delay, root );

                return helpingHand;
	        }
	        return null;
        }

        /// <summary>
        /// Following variant: offset is added to the target's world position before any projection.
        /// </summary>
        public static HelpingHand Create(string asset, string anim, Transform target, Vector3 offset, float delay = 0f, Transform root = null)
        {
            if (AbstractFacade<FeatureService>.Instance.IsFeatureEnable("helpingHand"))
            {
                GameObject instance = GameObject.Instantiate(AssetsManager.LoadPrefab("Prefabs/Tutorial/" + asset));
                HelpingHand helpingHand = instance.GetComponent<HelpingHand>();
                helpingHand.Init(anim, target, offset, delay, root);

                return helpingHand;
            }
            return null;
        }

        public bool Removed
        {
            get
            {
                return _removed;
            }
        }

        /// <summary>
        /// The main camera is cached once; without one the target is never followed.
        /// </summary>
        void Awake()
        {
            _cam = Camera.main;
            _removed = false;
        }

        private void Init(string anim, Vector3 position, float delay, Transform root)
        {
            transform.SetParent(root ?? UIManager.Instance.frontContainer);
            transform.localScale = Vector3.zero;
            transform.localPosition = position;

            _delay = delay;
            _anim = anim;
            _initialized = true;
        }

        private void Init(string anim, Transform target, Vector3 offset, float delay, Transform root)
        {
            transform.SetParent(root ?? UIManager.Instance.frontContainer);
            transform.localScale = Vector3.zero;

            _target = target;
            _offset = offset;
            _delay = delay;
            _anim = anim;
            _initialized = true;
        }

        private void Show(string anim)
        {
            transform.localScale = Vector3.one;
            Play(anim);
        }

        // Update is called once per frame
        void Update()
        {
            if (!_initialized)
                return;

            _elapsedTime += Time.deltaTime;
            // Once the delay has elapsed, Show runs again on every later frame.
            if (_delay <= _elapsedTime )
            {
                Show(_anim);                
            }

            if ( _cam == null || _target == null )
                return;

            // A RectTransform target is already in UI space and used directly; any other target is
            // projected to screen coordinates. The hand keeps its own z.
            Vector3 pos = _target is RectTransform ? _target.position + _offset : _cam.WorldToScreenPoint( _target.position + _offset );
            pos.z = transform.position.z;
            transform.position = pos;
        }

        private void Play(string animName)
        {
            animator.Play(animName);
        }

        /// <summary>
        /// Removed is set first, so holders of a reference can tell the hand is gone before Unity
        /// destroys it at the end of the frame.
        /// </summary>
        public void Remove()
        {
            _removed = true;
            GameObject.Destroy(gameObject);
        }
    }
}

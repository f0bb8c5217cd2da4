/*
 * Runs a sprite effect driven by an Animator. Awake hides the object, and Play shows it and starts
 * a named state. Update then watches layer 0 and hides or destroys the object once a non-looping
 * state has played past its end. Subclasses hook into Awake through OnAwake.
 */
using UnityEngine;

namespace Valmevia
{
    public abstract class AnimatEffect : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private bool delete;
        private SpriteRenderer[] spriteRenderer;

        public SpriteRenderer[] SpriteRenderer
        {
            get
            {
                // The child renderers are looked up on first access and then cached. Renderers
                // added later are not included.
                return spriteRenderer = spriteRenderer ?? GetComponentsInChildren<SpriteRenderer>();
            }
        }

        public void SetLayer(int layer)
        {
            for (int i = 0; i < SpriteRenderer.Length; i++)
            {
                SpriteRenderer[i].sortingOrder = layer;
            }
        }

        void Awake()
        {
            // The serialized animator is kept; only without one is the component on this object
            // taken.
            if (animator == null) animator = GetComponent<Animator>();
            // Deactivating the object keeps it hidden, and stops its Update, until Play activates
            // it again. OnAwake runs after this, so a subclass can undo it.
            gameObject.SetActive(false);
            OnAwake();
        }


        protected virtual void Play(string AniName)
        {
            if (animator == null)
            {
                Debug.LogErrorFormat("Animator Is Null");
                return;
            }

            gameObject.SetActive(true);
            animator.Play(AniName);
        }

        protected virtual void OnAwake()
        {

        }

        protected void Update()
        {
            if (animator == null) return;
            var info = animator.GetCurrentAnimatorStateInfo(0);
            // Looping states never end the effect. Only a state that plays once can hide or delete
            // it.
            if (info.loop == false)
            {
                // A normalizedTime above 1 means the clip has finished one full pass. For example,
                // 1.02 is just past the end.
                if (info.normalizedTime > 1f)
                {
                    if (delete)
                    {
                        DestroyObject(gameObject);  
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}

using UnityEngine.UI;
using UnityEngine;
using DG;
using DG.Tweening;
namespace Valmevia
{

    public abstract class WindowItem : MonoBehaviour
    {
        private bool inited;
        protected Image cdMaskImage;
        public bool coolingDown;
        protected abstract void OnInit();

        protected Image CdMaskImage
        {
            // The mask is looked up once and cached; a missing "CDMask" child gives null.
            get { return cdMaskImage ?? (cdMaskImage = transform.Find("CDMask")?.GetComponent<Image>()); }
        }

        public void Init()
        {
            if (!inited)
            {
                OnInit();
                inited = true;
            }

        }
        /// <summary>
        /// value is the cooldown in seconds: the mask drains from full to empty over that time,
        /// then OnCoolingDown clears the flag.
        /// </summary>
        public virtual void SetValue(float value)
        {
            if (CdMaskImage == null)
            {
                Debuger.LogError("cd img is null");
                return;
            }
            coolingDown = true;
            CdMaskImage.gameObject.SetActive(true);
            CdMaskImage.fillAmount = 1f;

            // A cooldown still running is killed first, so its OnCoolingDown doesn't end this one.
            CdMaskImage.DOKill();
            CdMaskImage.DOFillAmount(0f, value).OnComplete(OnCoolingDown);
        }
        public virtual void OnCoolingDown()
        {
            coolingDown = false;
            CdMaskImage.gameObject.SetActive(false);
        }




    }

}

// Stand-in for ZenFulcrum Embedded Browser's Browser. No browser runs here: setting Url starts a "load" that
// finishes in the next frame; onNavStateChange is raised when the load starts (IsLoadingRaw true) and ends.
using System;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
        [SerializeField] string _url = "";
        bool loading;
        bool loadStartedThisFrame;

        public event Action onNavStateChange;

        public string Url
        {
            get { return _url; }
            set
            {
                _url = value ?? "";
                loading = true;
                loadStartedThisFrame = true;
                if (onNavStateChange != null) onNavStateChange();
            }
        }

        /// <summary>
        /// True from setting Url until the page has loaded.
        /// </summary>
        public bool IsLoadingRaw
        {
            get { return loading; }
        }

        void Update()
        {
            if (!loading) return;
            if (loadStartedThisFrame)
            {
                loadStartedThisFrame = false;
                return;
            }
            loading = false;
            if (onNavStateChange != null) onNavStateChange();
        }
    }
}

/*
 * Runs a world-space health and status panel for a combatant. The panel copies the main camera's
 * rotation in Start and every Update. Any health change or status icon change shows the health
 * container and restarts a countdown of healthShowTime seconds, after which Update hides the
 * container again. Health changes are either applied at once or animated over half a second by a
 * coroutine, and several members are virtual for subclasses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class BattleStatisticHUDController : MonoBehaviour
    {
    public GameObject statusContainer;
    public GameObject statusContainer2;
    public GameObject statusIconContainer;
    public GameObject statusIconPrefab;

        public Image healthBar;
        public float healthShowTime;
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI levelText;

        /// <summary>
        /// Seconds left before the health container hides; zero means no countdown is running.
        /// </summary>
        private float healthShowTimeCounter;

        void Awake()
        {
            healthShowTimeCounter = 0;
        }

        // Use this for initialization
        void Start()
        {
            UpdateCameraFacing();
        }

        void SetHealtBarVisible(bool newVisible)
        {
            statusContainer.SetActive(newVisible);
        }
        
        public virtual void SetLevel(int level)
        {
            levelText.text = level.ToString();
        }

        public virtual void SetName(string name)
        {
            nameText.text = name.ToString();
        }

        float curr;
        /// <summary>
        /// Clamps the value to 0–1, and does nothing when the health bar or container is
        /// unassigned.
        /// </summary>
        public virtual void SetHealthPercentage(float percentage, bool isAnimated = true)
        {
            if (healthBar == null || statusContainer == null)
            {
                return;
            }

            ShowHUD();
            percentage = Mathf.Clamp01(percentage);

            if (isAnimated)
            {
                // The second argument is the drop from the current fill to the target, e.g. going
                // from 0.8 to 0.5 passes a delta of 0.3.
                StartCoroutine(AnimateHealthBar(healthBar.fillAmount, healthBar.fillAmount - percentage));
            }
            else
            {
                healthBar.fillAmount = percentage;
            }
        }

        public void ShowHUD()
        {
            SetHealtBarVisible(true);
            healthShowTimeCounter = healthShowTime;
			
		}

		public void ShowHUD2()
		{
			statusContainer2.SetActive(true);
		} 

    /// <summary>
    /// Interpolates the fill from curr to curr - delta over 0.5 s of Time.time, so halfway through
    /// a 0.8 to 0.5 change the bar shows 0.65. The hide countdown restarts only when the animation
    /// ends.
    /// </summary>
    IEnumerator AnimateHealthBar(float curr, float delta)
        {
            float duration = 0.5f;
            float startTime = Time.time;

            float percentage = 0;
            while (percentage < 1)
            {
                percentage = Mathf.Clamp01((Time.time - startTime) / duration);
                
                healthBar.fillAmount = curr - delta * percentage;

                yield return new WaitForEndOfFrame();
            }
            

            healthShowTimeCounter = healthShowTime;
        }

        /// <summary>
        /// Copies the camera rotation instead of aiming at the camera, so the panel stays parallel
        /// to the view plane. Nothing happens when there is no main camera.
        /// </summary>
        void UpdateCameraFacing()
        {
			if (Camera.main != null) {
				GetComponent<RectTransform> ().rotation = Camera.main.transform.rotation;
			}
            
        }

        // Update is called once per frame
        protected virtual void Update()
        {
            UpdateCameraFacing();

            if (healthShowTimeCounter > 0)
            {
                healthShowTimeCounter -= Time.deltaTime;

                if (healthShowTimeCounter <= 0)
                {
                    healthShowTimeCounter = 0;
                    SetHealtBarVisible(false);
                }
            }
        }
        
    //status effects related

        public virtual GameObject AddStatusEffect(Sprite image)
        {
            // Each call adds a new icon; the caller keeps the returned object and passes it to
            // RemoveStatusEffect later.
            GameObject icon = GameObject.Instantiate<GameObject>(statusIconPrefab);
            icon.transform.SetParent(statusIconContainer.transform);
            icon.transform.localRotation = Quaternion.Euler(Vector3.zero);
            icon.transform.localScale = Vector3.one;

            // Keeps the icon's x and y and sets local z to 0, so the icon lies in the container's
            // plane.
            icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, 0.0f);
            icon.GetComponent<Image>().sprite = image;

            ShowHUD();
            return icon;
        }

        public virtual void RemoveStatusEffect(GameObject iconObject)
        {
            if (iconObject == null)
            {
                return;
            }
            Destroy(iconObject);
            ShowHUD();
        }

        public GameObject GetHpObject()
        {
            if (healthBar != null)
            {
                // Returns the health bar's parent object, or null when no health bar is assigned.
                return healthBar.transform.parent.gameObject;
            }
            return null;
        }
    }

using System;
using Cooking.Audio;
using Cooking.Seasoning;
using FMODUnity;
using RedBlueGames.LiteFSM;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// One piece of food: its config and cooking state, the placer it lies on, dragging, and cutting
    /// through its Cuttable. While it lies in a fry pan it cooks every frame from the pan, or from the
    /// pan's liquid when it touches it.
    /// </summary>
    [SelectionBase]
    public class FoodController : MonoBehaviour, IDraggable
    {
        private static readonly int _Color = Shader.PropertyToID("_Color");

        public FoodConfig foodConfig;
        public FoodState foodState = new FoodState();
        public Renderer[] renderers;
        public Rigidbody rig;
        public Collider col;
        [SerializeField] protected Behaviour outline;

        /// <summary>
        /// Runtime links; a copy made by Instantiate (a cut half) starts without them.
        /// </summary>
        [NonSerialized] public StateMachine<FoodViewState> foodViewState;
        [NonSerialized] public FoodPlacer currentPlacer;
        [NonSerialized] public RefrigeratorFood originRefrigeratorFood;

        /// <summary>
        /// Set every frame by whoever highlights the food; LateUpdate shows it and clears it.
        /// </summary>
        public bool isHighlightingThisFrame { get; set; }

        protected Cuttable cuttable;
        protected Burnable burnable;
        protected float temperatureV;

        public Vector3 Position => col.bounds.center;

        private void Awake()
        {
            cuttable = GetComponent<Cuttable>();
            burnable = GetComponent<Burnable>();
            burnable.matPropBlock = new MaterialPropertyBlock();
            // Every view state applies its physics from the config, NA the in-bowl one. The first
            // state is entered only once the field is set, since the config reads it.
            foodViewState = new StateMachine<FoodViewState>(
                new State<FoodViewState>(FoodViewState.InBowl, ApplyViewConfig),
                new State<FoodViewState>(FoodViewState.Cutting, ApplyViewConfig),
                new State<FoodViewState>(FoodViewState.Cooking, ApplyViewConfig),
                new State<FoodViewState>(FoodViewState.NA, ApplyViewConfig));
            foodViewState.ChangeState(FoodViewState.NA);
            UpdateSize();
        }

        /// <summary>
        /// Cooks only under a fry pan (the pan's placer container). The food's temperature follows
        /// the liquid it touches or else the pan, taking longer the bigger it is; the water it loses
        /// runs into the liquid, and in the liquid it soaks up salt, soy sauce and oil.
        /// </summary>
        private void Update()
        {
            var pan = GetComponentInParent<FryPanController>();
            if (!pan) return;

            var dt = Time.deltaTime;
            var liquid = pan.liquid;
            var inLiquid = liquid.Touches(this);
            foodState.temperature = Mathf.SmoothDamp(foodState.temperature,
                inLiquid ? liquid.temperature : pan.temperature, ref temperatureV,
                foodConfig.getTempTimePerSize * foodState.Size);
            liquid.AddContent(SeasoningType.Water, foodConfig.UpdateFoodState(foodState, dt));
            if (inLiquid)
            {
                foodState.salt = foodConfig.GetSeasoning(foodState.salt, liquid.saltPercent, foodState.temperature, dt);
                foodState.soySauce = foodConfig.GetSeasoning(foodState.soySauce, liquid.soySaucePercent, foodState.temperature, dt);
                foodState.oil += foodConfig.GetAddOilStep(foodState.temperature, foodState.Size, liquid.oilPercent, dt);
            }

            var burnStrength = foodConfig.GetBurnStrength(foodState.temperature, foodState.ripe);
            if (burnStrength > 0)
                burnable.ActiveBurning(transform.position, liquid.Up, burnStrength);
            else
                burnable.DeactiveBurning();
            burnable.DoUpdate();
            burnable.matPropBlock.SetColor(_Color, Color.Lerp(foodConfig.originColor, foodConfig.fullRipeColor, foodState.ripe));
            foreach (var r in renderers)
                r.SetPropertyBlock(burnable.matPropBlock);
        }

        private void LateUpdate()
        {
            if (outline.enabled != isHighlightingThisFrame)
                SetHighlight(isHighlightingThisFrame);
            isHighlightingThisFrame = false;
        }

        private void OnDestroy()
        {
            RemoveFromPlacer(false);
        }

        private void ApplyViewConfig(FoodViewState prevState)
        {
            foodConfig.ApplyViewConfig(this);
        }

        /// <summary>
        /// noRipeSize is the volume enclosed by the meshes (scaled to world size) times sizeFactor.
        /// </summary>
        protected void UpdateSize()
        {
            float volume = 0;
            var size3D = Vector3.zero;
            foreach (var r in renderers)
            {
                var mesh = r.GetComponent<MeshFilter>().sharedMesh;
                var scale = r.transform.lossyScale;
                var v = mesh.vertices;
                var t = mesh.triangles;
                for (int i = 0; i < t.Length; i += 3)
                {
                    volume += Vector3.Dot(Vector3.Scale(v[t[i]], scale),
                        Vector3.Cross(Vector3.Scale(v[t[i + 1]], scale), Vector3.Scale(v[t[i + 2]], scale))) / 6f;
                }

                size3D = Vector3.Max(size3D, Vector3.Scale(mesh.bounds.size, scale));
            }

            foodState.noRipeSize = Mathf.Abs(volume) * foodConfig.sizeFactor;
            foodState.noRipeSize3D = size3D;
        }

        /// <summary>
        /// Makes a cut half (a copy of source made by the slicer) a food of its own in the same view,
        /// on the same placer.
        /// </summary>
        public static FoodController WrapModel(GameObject slicedModel, FoodController source)
        {
            var food = slicedModel.GetComponent<FoodController>();
            food.ChangeView(source.foodViewState.CurrentStateID);
            if (source.currentPlacer)
                food.AddToPlacer(source.currentPlacer, slicedModel.transform.position);
            return food;
        }

        /// <summary>
        /// The half's size is measured on its new mesh, and the cut costs it some blood.
        /// </summary>
        public void OnGeneratedFromCut()
        {
            UpdateSize();
            foodConfig.GetCutBloodLoss(foodState);
        }

        public void Cut(Vector3 position, Vector3 normal, Cuttable.CutCallback callback = null)
        {
            cuttable.Cut(position, normal, callback);
        }

        public void PlayCutFX()
        {
            cuttable.PlayCutFX();
        }

        public void SetHighlight(bool enable)
        {
            outline.enabled = enable;
        }

        /// <summary>
        /// A dragged food leaves its placer and stops being pushed by physics.
        /// </summary>
        public void OnStartDragging()
        {
            RemoveFromPlacer(false);
            rig.isKinematic = true;
            PlaySfx(foodConfig._pickSfx);
        }

        /// <summary>
        /// Dropped on no placer, the food is only let go where it is.
        /// </summary>
        public void OnEndDragging(IFoodPlacer placer, Vector3? rayHitPos = null)
        {
            rig.isKinematic = false;
            if (placer == null)
            {
                SetContainer(null);
                return;
            }

            placer.OnPlaceItem(this, rayHitPos);
            currentPlacer = placer as FoodPlacer;
            PlaySfx(foodViewState.CurrentStateID switch
            {
                FoodViewState.Cutting => foodConfig._boardSfx,
                FoodViewState.Cooking => foodConfig._wokSfx,
                _ => foodConfig._plateSfx
            });
        }

        private void PlaySfx(EventReference sfx)
        {
            if (!sfx.IsNull) AudioManager.Play(sfx, transform);
        }

        public void SetRendersLayer(int layer)
        {
            foreach (var r in renderers)
                r.gameObject.layer = layer;
        }

        public void AddToPlacer(FoodPlacer placer, Vector3 worldPos)
        {
            transform.position = worldPos;
            placer.OnPlaceItem(this, null);
            currentPlacer = placer;
        }

        public void RemoveFromPlacer(bool changeParent = true)
        {
            if (currentPlacer) currentPlacer.OnRemoveFood(this, changeParent);
            currentPlacer = null;
        }

        /// <summary>
        /// Moves the food so that the bottom centre of its collider sits at pos.
        /// </summary>
        public void SetBottomPosition(Vector3 pos)
        {
            var bounds = col.bounds;
            transform.position += pos - new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
        }

        public void SetContainer(Transform container)
        {
            transform.SetParent(container, true);
        }

        public void ChangeView(FoodViewState state)
        {
            foodViewState.ChangeState(state);
        }
    }
}

/*
 * Lets the player pick up a seasoning box under the cursor, carry it, tilt it to pour, and set it
 * down on a placer. A three-state machine (Disabled, Idle, Dragging) is updated only while the
 * manager is activated. Idle raycasts for a box to highlight, and a press moves that box into
 * currDragging and switches to Dragging. Dragging moves the box to the drag position and raycasts
 * downward for a placer; a press over a placer returns to Idle, whose entry runs Dragging_Exit to
 * hand the box over. Change handlers on the cached values, together with LateUpdate, drive
 * outlines, cursor hints and view blockers.
 */
using Cooking.Classes;
using UnityEngine;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;

namespace Cooking.Seasoning
{
	public class SeasoningBoxManager : MonoSingleton<SeasoningBoxManager>
	{
		protected enum MovingState
		{
			Disabled, Idle, Dragging
		}

		[SerializeField]
		protected float mouseWheelSensitivity = 1;

		public Color oilColor = Color.yellow;
		public Color soySauceColor = Color.red;
		public Color waterColor = Color.gray;

		[Space(24)]
		protected bool isActivated = false;

		/// <summary>
		/// Holds the box under the cursor in Idle; when a drag begins, the box moves from here to
		/// currDragging.
		/// </summary>
		protected Cyletix.CachedValue<SeasoningBox> currHighlighting = new Cyletix.CachedValue<SeasoningBox>();
		public Cyletix.CachedValue<SeasoningBox> currDragging = new Cyletix.CachedValue<SeasoningBox>();

		protected Cyletix.CachedValue<SeasoningBoxPlacer> currHighlightingPlacer =
			new Cyletix.CachedValue<SeasoningBoxPlacer>();

		[SerializeField]
		protected DraggingHelper draggingHelper;

		/// <summary>
		/// Filled by the downward raycast in Dragging_Update and read by Dragging_Exit for the drop
		/// point.
		/// </summary>
		protected RaycastHit placerRayHit;

		/// <summary>
		/// Also true while a box is only highlighted in Idle, not just while one is carried.
		/// </summary>
		public bool IsDragging => currHighlighting.Value || currDragging.Value;

		public bool IsActivated { get { return isActivated; } }

		protected RedBlueGames.LiteFSM.StateMachine<MovingState> movingState;

		public void SetActive(bool toActive)
		{
			// Only a real change switches the state machine; false goes to Disabled, which clears
			// the highlight and the drag.
			if (isActivated == toActive) return;
			isActivated = toActive;

			movingState.ChangeState(toActive ? MovingState.Idle : MovingState.Disabled);
		}

		[SerializeField]
		protected Transform placeHinter;

		[SerializeField]
		protected InteractableData seasoningPickInteractable;

		[SerializeField]
		protected InteractableData seasoningPourInteractable;

		// Event Functions

		private void Awake()
		{
			// Disabled only has an enter handler, and Idle's exit handler does nothing.
			movingState = new RedBlueGames.LiteFSM.StateMachine<MovingState>(
				new RedBlueGames.LiteFSM.State<MovingState>(MovingState.Disabled, enter: Disabled_Enter),
				new RedBlueGames.LiteFSM.State<MovingState>(MovingState.Idle, update: Idle_Update, exit: Idle_Exit),
				new RedBlueGames.LiteFSM.State<MovingState>(MovingState.Dragging, enter: Dragging_Enter, exit: Dragging_Exit,
					update: Dragging_Update)
			);
		}

		private void Start()
		{
			// 监听当前高亮
			currHighlighting.onChange += (curr, prev) =>
			{
				// 关闭之前的
				if (currHighlighting.Prev)
				{
					currHighlighting.Prev.SetHighlight(false);
				}

				// A new highlight is shown only while activated, so a change arriving while
				// deactivated just clears the old one.
				if (currHighlighting.Curr && isActivated)
				{
					currHighlighting.Curr.SetHighlight(true);
				}

				var showInteractable = currHighlighting.Curr && isActivated;
				CursorUIController.Instance.ToggleInteractable(seasoningPickInteractable, showInteractable);
			};

			currHighlightingPlacer.onChange += (curr, prev) =>
			{
				if (currHighlightingPlacer.Prev)
				{
					currHighlightingPlacer.Prev.SetHighlight(false);
				}

				if (currHighlightingPlacer.Curr && isActivated)
				{
					currHighlightingPlacer.Curr.SetHighlight(true);
				}

				// The place hint is visible only while a placer is highlighted and the manager is
				// active.
				placeHinter.gameObject.SetActive(currHighlightingPlacer.Curr && isActivated);
			};
		}

		private void Update()
		{
			// While deactivated, no raycasts or input checks run at all.
			if (!isActivated)
			{
				return;
			}

            movingState.Update();
		}

		private void LateUpdate()
		{
			if (currDragging.HasUnhandledChangeThenHandleIt)
			{
				// When currDragging has changed, highlighting is blocked while any box is carried,
				// and back navigation while one is carried and the manager is active.
				ViewsManager.Instance.highlightBlocker.Toggle(this, currDragging.Curr);
				ViewsManager.Instance.backBlocker.Toggle(this, currDragging.Curr && isActivated);


				var showInteractable = currDragging.Curr && isActivated;
				CursorUIController.Instance.ToggleInteractable(seasoningPourInteractable, showInteractable);
			}
		}

		// State of Moving
		#region Disabled

		private void Disabled_Enter(MovingState prevState)
		{
			// When coming from Dragging, Dragging_Exit has already ended the drag, so only the
			// references are cleared here, which also unhighlights the box.
			currHighlighting.Change(null);
			currDragging.Change(null);
		}

		#endregion

		#region Idle

		private void Idle_Exit(MovingState next)
		{
		}

		private void Idle_Update()
		{
			// 检测当前鼠标是否悬浮在某个物品上
			SeasoningBox hitBox = null;
			// Only colliders on the SeasoningBox layer are tested; the SeasoningBox is expected on
			// the collider's parent, so hitBox is null if it isn't there.
			if (Cyletix.BaseCursorManager.Instance.Raycast(out var hitInfo, Layers.Masks.SeasoningBox))
			{
				// The SeasoningBox is taken from the hit collider's parent, so hitBox stays null
				// if it isn't there.
				hitBox = hitInfo.collider.gameObject.transform.parent.GetComponent<SeasoningBox>();
				Cyletix.BaseCursorManager.Instance.SetHoveringThisFrame();
			}

			// 不要用推断，浪费性能
			currHighlighting.Change(hitBox);

			// 高亮的时候，检测左键按下转为拖动状态
			if (currHighlighting.Curr && CookInput.Player.GetButtonDown(CookInput.Press))
			{
				// currDragging is set before the state change so Dragging_Enter can call
				// OnStartDragging on it; clearing the highlight removes the box's outline.
				currDragging.Change(currHighlighting.Curr);
				currHighlighting.Change(null);
				movingState.ChangeState(MovingState.Dragging);
			}
		}

		#endregion

		#region Dragging

		private void Dragging_Enter(MovingState prev)
		{
			currDragging.Curr.OnStartDragging();
		}

		private void Dragging_Exit(MovingState next)
		{
			// The box goes to the highlighted placer at the last hit point, or ends with nulls
			// when there is none, e.g. when deactivated mid-drag.
			var box = currDragging.Curr;

			if (currHighlightingPlacer.Curr != null)
			{
				box.OnEndDragging(currHighlightingPlacer.Curr, placerRayHit.point);
			}
			else
			{
				box.OnEndDragging(null, null);
			}

			currDragging.Change(null);
			currHighlightingPlacer.Change(null);
		}

		private void Dragging_Update()
		{
			var box = currDragging.Curr;

			// 确定盘子在哪儿
			if (!draggingHelper.GetDragPosition(out var pos))
			{
				// 鼠标不在任何地方时无效
				return;
			}

			// When no drag position is found, the whole frame is skipped, including drop and lean
			// input.
			box.transform.position = pos;

			SeasoningBoxPlacer hitPlacer = null;
			// The box is checked against the SeasoningBoxPlacer layer up to 0.5 units straight
			// below it.
			if (Physics.Raycast(pos, Vector3.down, out placerRayHit, .5f, Layers.Masks.SeasoningBoxPlacer))
			{
				hitPlacer = SeasoningBoxPlacer.GetByMyCollider(placerRayHit.collider);

				placeHinter.forward = placerRayHit.normal;
				// The hint faces along the hit normal and is lifted 0.005 units off the surface.
				placeHinter.position = placerRayHit.point + (placerRayHit.normal * 0.005f);
			}

			// 与之相反，可能有多个落脚点。如果不检测成功，当前高亮显示要取消，但并不发生失去引用的一瞬间
			currHighlightingPlacer.Change(hitPlacer);

			// 高亮状态下，单击左键，落下
			if (currHighlightingPlacer.Curr != null && CookInput.Player.GetButtonDown(CookInput.Press))
			{
				// Entering Idle runs Dragging_Exit, which performs the drop; the return skips lean
				// handling for this frame.
				movingState.ChangeState(MovingState.Idle);
				return;
			}

			if (!currHighlightingPlacer.Curr)
			{
				// 没有高亮时，检测长按右键，分两种输入方法
				box.MinLean = 20;

				// With no placer, MinLean is 20. A joystick sets axisLean directly from the Lean
				// axis, while the mouse wheel adds a scaled delta (0.1 with sensitivity 1 adds
				// 0.1), and holding Lean switches to button leaning.
				if (CookInput.Player.IsCurrentInputSource(CookInput.Lean, Rewired.ControllerType.Joystick))
				{
					box.isButtonLeaning = false;
					box.isAxisLeaning = true;
					box.axisLean = CookInput.Player.GetAxis(CookInput.Lean);
				}
				else
				{
					if (CookInput.Player.GetAxis(CookInput.MouseWheelVertical) != 0)
					{
						box.isButtonLeaning = false;
						box.isAxisLeaning = true;
						box.axisLean += CookInput.Player.GetAxis(CookInput.MouseWheelVertical) *
						                mouseWheelSensitivity;
					}
					else if (CookInput.Player.GetButton(CookInput.Lean))
					{
						box.isButtonLeaning = true;
						box.isAxisLeaning = false;
					}
					else
					{
						// With neither wheel nor button input, only button leaning stops; axis
						// leaning and the accumulated axisLean stay.
						box.isButtonLeaning = false;
					}
				}
			}
			else
			{
				// Over a placer, all leaning is off and MinLean drops to 0.
				box.isAxisLeaning = false;
				box.isButtonLeaning = false;
				box.MinLean = 0;
			}
		}

		#endregion
	}
}

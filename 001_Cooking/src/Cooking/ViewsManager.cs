using System;
using System.Collections.Generic;
using Cooking.Refrigerator;
using Cyletix;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Shows one view at a time: changing views deactivates the current one, activates the new one
    /// and remembers the way back. The start view is activated on Start; the others start inactive.
    /// </summary>
    public class ViewsManager : MonoSingleton<ViewsManager>
    {
        [SerializeField] protected BaseView startView;
        public GlobalViewManager globalViewManager;
        public CuttingViewManager cuttingViewManager;
        public RefrigeratorView refrigeratorViewManager;
        public BaseView eatingViewManager;

        /// <summary>
        /// Held by whatever is dragging something.
        /// </summary>
        public Blocker<Component> highlightBlocker = new Blocker<Component>();
        /// <summary>
        /// While held, TryGoBack does nothing.
        /// </summary>
        public Blocker<Component> backBlocker = new Blocker<Component>();
        /// <summary>
        /// Raised after every view change with whether the phone keeps its state.
        /// </summary>
        public Action<bool> onViewChanged;

        protected readonly Stack<BaseView> history = new Stack<BaseView>();

        public BaseView CurrentView { get; protected set; }
        /// <summary>
        /// The view shown before the current one; the start view itself until the first change.
        /// </summary>
        public BaseView PreviousView { get; protected set; }

        private void Awake()
        {
            CurrentView = PreviousView = startView;
        }

        private void Start()
        {
            startView.SetActive(true);
        }

        public void ChangeView(BaseView view, bool keepPhone = false)
        {
            history.Push(CurrentView);
            SwitchTo(view, keepPhone);
        }

        /// <summary>
        /// Returns to the view shown before the current one, unless back is blocked or there is no
        /// earlier view.
        /// </summary>
        public void TryGoBack()
        {
            if (backBlocker.IsBlocked || history.Count == 0)
                return;
            SwitchTo(history.Pop(), false);
        }

        protected void SwitchTo(BaseView view, bool keepPhone)
        {
            PreviousView = CurrentView;
            CurrentView = view;
            PreviousView.SetActive(false);
            view.SetActive(true);
            onViewChanged?.Invoke(keepPhone);
        }
    }
}

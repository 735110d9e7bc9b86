using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Button hints: each OperationButton has a row showing the text of the latest requester that
    /// still shows one, hidden when none does. A hint for a tutorial step not yet learned also shows
    /// the row's tutorial mark.
    /// </summary>
    public class HudController : MonoSingleton<HudController>
    {
        [Serializable]
        public class OperationRow
        {
            public GameObject root;
            public TMP_Text text;
            public GameObject tutorMark;
        }

        protected class Operation
        {
            public OperationButton button;
            public object requester;
            public string text;
            public InteractableData data;
        }

        /// <summary>
        /// One row per OperationButton, in the enum's order.
        /// </summary>
        [SerializeField] protected OperationRow[] rows;
        protected readonly List<Operation> operations = new List<Operation>();

        public static void SetOpt(OperationButton button, bool show, object requester, string text, InteractableData data = null)
        {
            Instance.SetOperation(button, show, requester, text, data);
        }

        /// <summary>
        /// Shows or withdraws this requester's hint on the button; a requester has at most one hint
        /// per button.
        /// </summary>
        public void SetOperation(OperationButton button, bool show, object requester, string text, InteractableData data = null)
        {
            operations.RemoveAll(o => o.button == button && o.requester == requester);
            if (show)
                operations.Add(new Operation { button = button, requester = requester, text = text, data = data });
            Refresh(button, false);
        }

        /// <summary>
        /// Redraws every row, e.g. after a tutorial step was learned; with fadeIn the shown texts
        /// fade in from transparent.
        /// </summary>
        public void RefreshUI(bool fadeIn)
        {
            for (int i = 0; i < rows.Length; i++)
                Refresh((OperationButton)i, fadeIn);
        }

        protected void Refresh(OperationButton button, bool fadeIn)
        {
            var row = rows[(int)button];
            var op = operations.FindLast(o => o.button == button);
            row.root.SetActive(op != null);
            if (op == null) return;
            row.text.text = op.text;
            row.tutorMark.SetActive(op.data && !op.data.hasLearned);
            if (fadeIn)
            {
                row.text.alpha = 0;
                row.text.DOFade(1, 0.3f);
            }
        }
    }
}

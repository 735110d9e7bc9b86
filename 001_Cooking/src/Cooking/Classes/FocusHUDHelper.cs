/*
 * Shows and hides the focus description through one TextTyper: Show with text enables the text
 * component and types the string, Show without text only re-enables the current text, and Hide
 * disables it and clears its text.
 */
using RedBlueGames.Tools.TextTyper;
using System;
using UnityEngine;

namespace Cooking.Classes
{
    [Serializable]
    public class FocusHUDHelper
    {
        [SerializeField] protected TextTyper descriptionTyper;

        public void Show(string text)
        {
            ShowText(descriptionTyper, text);
        }

        public void Show()
        {
            ShowText(descriptionTyper);
        }

        public void Hide()
        {
            HideText(descriptionTyper);
        }

        private void ShowText(TextTyper typer, string text)
        {
            ShowText(typer);
            typer.TypeText(text);
        }

        private void ShowText(TextTyper typer)
        {
            typer.TextComponent.enabled = true;
        }

        private void HideText(TextTyper typer)
        {
            typer.TextComponent.enabled = false;
            typer.TextComponent.text = "";
        }
    }
}

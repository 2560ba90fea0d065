/*
 * Adds to cancel handling a cancel event, sprite, color and trigger settings for the disabled
 * highlighted state, and an auto-navigation switch for each of the four directions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using Rewired.Data;

namespace Rewired.UI.ControlMapper {
public interface ICustomSelectable : ICancelHandler {
    event UnityEngine.Events.UnityAction CancelEvent;
    Sprite disabledHighlightedSprite { get; set; }
    Color disabledHighlightedColor { get; set; }
    string disabledHighlightedTrigger { get; set; }
    bool autoNavUp { get; set; }
    bool autoNavDown { get; set; }
    bool autoNavLeft { get; set; }
    bool autoNavRight { get; set; }
}

}

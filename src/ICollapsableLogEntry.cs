/*
 * Contract for a collapsable log entry: header, body lines and text color, plus background, hover
 * and selected colors for drawing it in each state. Every member is read-only, so the entry
 * decides all of its own appearance.
 */
using System.Collections.Generic;
using System.Drawing;
namespace SharedControls
{
    public interface ICollapsableLogEntry
    {
        #region Text
        string Header
        {
            get;
        }

        IList<string> BodyLines
        {
            get;
        }

        Color TextColor
        {
            get;
        }
        #endregion

        #region Background
        Color BackgroundColor
        {
            get;
        }

        Color HoverTextColor
        {
            get;
        }

        Color HoverBackgroundColor
        {
            get;
        }

        Color HoverBorderColor
        {
            get;
        }

        Color SelectedBackgroundColor
        {
            get;
        }

        Color SelectedBorderColor
        {
            get;
        }
        #endregion
    }
}

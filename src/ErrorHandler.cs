using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RichTextBox = System.Windows.Forms.RichTextBox;

namespace Diagdata
{
    /// <summary>
    /// Holds the error level, the last searched text range used to locate a runtime error, and the
    /// set of recorded error states; one instance is shared through Singleton.
    /// </summary>
    public class ErrorHandler
    {
        /// <summary>
        /// position is the start and endposition the end of the last searched range; equal values
        /// mean a single point rather than a span.
        /// </summary>
        private int position, endposition;
        public event JumpToText OnJumpToText;
        private int errorLevel;                                                // error level for the whole program
        private bool dialogBoxVisible;
        public enum ErrorState { AtLeastOneTimeStampModifiedInTimeList = 0, DecoderTraceWOEndTag = 1 }
        private readonly List<ErrorState > ErrorStates = new List<ErrorState>() { };
        public delegate void JumpToText(object sender,EventArgPosLength e);

        /// <summary>
        /// Every constructor call overwrites this, so the most recently created instance becomes
        /// the one Singleton returns.
        /// </summary>
        private static ErrorHandler _singleton=null;

        public ErrorHandler()
        {
            this.errorLevel=0;
            this.position = endposition = 0;
            this.dialogBoxVisible=true;
            // Registering here means an instance created with new also becomes the shared one.
            _singleton = this;
        }

        /// <summary>
        /// Returns the Singleton of the class "ErrorHandler.cs" and creats it, if it does not exist.
        /// </summary>
        public static ErrorHandler Singleton
        {
            get
            {
                // Not synchronized; two threads hitting this at once can each create an instance,
                // and the last one constructed wins.
                if (_singleton==null)
                {
                    _singleton = new ErrorHandler();
                }
                return _singleton;
            }
        }

        /// <summary>
        /// Add an error state she only has to be written once
        /// </summary>
        /// <param name="errState"></param>
        public void AddErrorState(ErrorState errState)
        {
            // Keeps each state at most once, so the list never grows past the number of enum
            // values.
            if (!ErrorStates.Contains(errState))
            {
                ErrorStates.Add(errState);
            }

        }
        /// <summary>
        /// Sets both the start and the end position at once.
        /// </summary>
        public int LastSearchedTagIndex
        {
            get
            {
                return position;
            }
            set
            {
                // Resets the end as well, so LastSearchedTagEnd must be set after this, never
                // before, or it is lost.
                position = endposition = value;
            }
        }

        /// <summary>
        /// Sets only the end position (the start position refers to "LastSearchedTagIndex")
        /// </summary>
        public int LastSearchedTagEnd
        {
            get
            {
                return endposition;
            }
            set
            {
                // Start stays untouched; a value below LastSearchedTagIndex gives a negative
                // length in ErrorOut.
                endposition = value;
            }
        }

        /// <summary>
        /// Returns the error level.
        /// </summary>
        public int ErrorLevel
        {
            get
            {
                return errorLevel ;
            }
        }

        /// <summary>
        /// Setter for the dialogBox visibility - false should be used for the CommandLine-Tool
        /// </summary>
        public bool DialogBoxVisible
        {
            // Write-only; when false, every MessageBox overload shows nothing and only raises
            // errorLevel to 1.
            set
            {
                this.dialogBoxVisible = value;
            }
        }

        /// <summary>
        /// Very comfortable Runtime error console (positions jump main window into the error position)
        /// </summary>
        /// <remarks>
        /// This function should be called ONLY if an error actually appears. The [MessageBox] contains the Error-position (searched with [LastSearchedTagIndex] and [LastSearchedTagEnd])
        /// It does also give a [StackTrace]
        /// </remarks>
        /// <param name="ex">The exception caused by an error.</param>
        /// <param name="textBox">The textbox to jump into</param>
        public void ErrorOut(Exception ex, ref RichTextBox textBox)
        {
            // Set before the visibility check, so a call always marks the program as failed, even
            // when ex is null or dialogs are hidden.
            errorLevel=1;
            if (ex!=null && this.dialogBoxVisible)
            {
                if (textBox != null)
                {
                    // Converts the character index to a zero-based line number as reported by the
                    // RichTextBox.
                    int linestart = textBox.GetLineFromCharIndex(this.LastSearchedTagIndex);
                    // A range was recorded, so both lines are reported and the whole span is
                    // selected, e.g. start 40 and end 55 give length 15.
                    if (LastSearchedTagIndex != LastSearchedTagEnd)
                    {
                        int lineend = textBox.GetLineFromCharIndex(this.LastSearchedTagEnd);
                        MessageBox("Runtime error between line " + linestart + " and line " + lineend+"\n\n"+ex.StackTrace, ex.Message);
                        // The event is raised without a null check, so at least one handler must
                        // be attached whenever a text box is passed.
                        OnJumpToText(this, new EventArgPosLength(position, this.LastSearchedTagEnd-this.LastSearchedTagIndex));
                        return;
                    }

                    else
                    {
                        // No range, so a one-character jump at the start position marks the spot.
                        MessageBox("Runtime error behind line " + linestart,ex.Message);
                        OnJumpToText(this, new EventArgPosLength(position, 1));
                        return;
                    }
                }
                else
                {
                    // Without a text box there is nothing to jump to, so message and stack trace
                    // go out as two separate boxes.
                    MessageBox( ex.Message);
                    MessageBox(ex.StackTrace );
                }

            }
        }

        /// <summary>
        /// Shows the dialog box only if [dialogBoxVisible] is true otherwhise sets [errorLevel] to 1
        /// </summary>
        /// <param name="text">Dialog Text</param>
        public void MessageBox(string text)
        {
            if (this.dialogBoxVisible)
            {
                System.Windows.Forms.MessageBox.Show(text);
            }
            else
            {
                errorLevel = 1;
            }
            return;
        }

        /// <summary>
        /// Shows the dialog box only if [dialogBoxVisible] is true otherwhise sets [errorLevel] to 1
        /// </summary>
        /// <param name="text">Dialog Text</param>
        /// <param name="caption">Here a title for the dialog.</param>
        public void MessageBox(string text, string caption)
        {
            if (this.dialogBoxVisible)
            {
                System.Windows.Forms.MessageBox.Show(text, caption);
            }
            else
            {
                errorLevel = 1;
            }
            return;
        }

        /// <summary>
        /// Shows the dialog box only if [dialogBoxVisible] is true otherwhise sets [errorLevel] to 1
        /// </summary>
        /// <param name="text">Dialog Text</param>
        /// <param name="caption">Here a title for the dialog.</param>
        /// <param name="button">Here the MessageBoxButtons enum should be inserted.</param>
        /// <returns>Returns the selected button; otherwise DialogResult.No.</returns>
        public DialogResult MessageBox(string text, string caption, MessageBoxButtons button)
        {
            if (this.dialogBoxVisible)
            {
                return System.Windows.Forms.MessageBox.Show(text, caption, button);
            }
            else
            {
                errorLevel = 1;
            }
            // With dialogs hidden no answer exists, so callers get No and must treat it as the
            // non-confirming choice.
            return DialogResult.No;
        }

        /// <summary>
        /// Shows the dialog box only if [dialogBoxVisible] is true otherwhise sets [errorLevel] to 1
        /// </summary>
        /// <param name="text">Dialog Text</param>
        /// <param name="caption">Here a title for the dialog.</param>
        /// <param name="buttons">Here the [MessageBoxButtons] enum should be inserted.</param>
        /// <param name="icon">Here the [MessageBoxIcons] enum should be inserted.</param>
        public void MessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (this.dialogBoxVisible)
            {
                System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
            }
            else
            {
                errorLevel = 1;
            }
            return;
        }
    }
}

/*
 * Group panel that shows InformationText in an InformationLabel filling the area below the header,
 * inset by 10 pixels on each side; the label is hidden when IsValid rejects that area.
 */
using System;
using System.ComponentModel;

using CalvoRio.Drawing.Extensions;

namespace CalvoRio.WinForms.ShapeControls
    {
    public class InstructionLabel : GroupPanel
        {
        public InstructionLabel()
            {
            InformationLabel = new InformationLabel();
            Controls.Add(InformationLabel);

            Size = new System.Drawing.Size(400, 60);
            }


        [Browsable(false)]
        private InformationLabel InformationLabel { get; }

        [DefaultValue(null)]
        public string InformationText
            {
            get => InformationLabel.Text;
            set => InformationLabel.Text = value;
            }

        protected override void OnSizeChanged(EventArgs e)
            {
            // InformationLabel is still null while the base constructor's designer sizing fires
            // this override, so those calls skip layout.
            if (InformationLabel is { })
                {
                var rect = InteriorRectangle;
                // With the 400x60 size and a 24-pixel header, the interior of 400x36 at (0,24)
                // shrinks to 380x16 at (10,34).
                rect.Inflate(-10, -10);

                if (rect.IsValid())
                    {
                    InformationLabel.Location = rect.Location;
                    InformationLabel.Size = rect.Size;
                    InformationLabel.Visible = true;
                    }
                else
                    {
                    InformationLabel.Visible = false;
                    }
                }

            base.OnSizeChanged(e);
            }
        }
    }

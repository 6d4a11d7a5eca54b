// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A page of ObjectSelectionWizard. The wizard asks the current page before it leaves it
    /// (OnKillActive) and the next page before it shows it (OnSetActive); Back and Next return
    /// the name of the page to go to, or ObjectSelectionWizard.NextPage to take one step, or
    /// ObjectSelectionWizard.NoPageChange to stay; Finish returns whether the wizard may close.
    /// </summary>
    public class WizardPage : UserControl
    {
        protected internal virtual bool OnSetActive()
        {
            return true;
        }

        protected internal virtual bool OnKillActive()
        {
            return true;
        }

        protected internal virtual string OnWizardBack()
        {
            return ObjectSelectionWizard.NextPage;
        }

        protected internal virtual string OnWizardNext()
        {
            return ObjectSelectionWizard.NextPage;
        }

        protected internal virtual bool OnWizardFinish()
        {
            return true;
        }
    }

    /// <summary>
    /// A wizard page with a white header band: a picture, a title, a subtitle below the band and
    /// a separator line. Pages place and fill these controls in their own InitializeComponent.
    /// </summary>
    public class InteriorWizardPage : WizardPage
    {
        protected Label m_titleLabel;
        protected Label m_subtitleLabel;
        protected Panel m_headerPanel;
        protected PictureBox m_headerPicture;
        protected GroupBox m_headerSeparator;

        public InteriorWizardPage()
        {
            this.m_titleLabel = new Label();
            this.m_subtitleLabel = new Label();
            this.m_headerPanel = new Panel();
            this.m_headerPicture = new PictureBox();
            this.m_headerSeparator = new GroupBox();
            this.SuspendLayout();

            this.m_headerPanel.BackColor = SystemColors.Window;
            this.m_headerPanel.Location = new Point(0, 0);
            this.m_headerPanel.Name = "m_headerPanel";
            this.m_headerPanel.Size = new Size(576, 58);

            this.m_headerPicture.BackColor = SystemColors.Window;
            this.m_headerPicture.Name = "m_headerPicture";
            this.m_headerPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_headerPicture.TabStop = false;

            this.m_titleLabel.BackColor = SystemColors.Window;
            this.m_titleLabel.Name = "m_titleLabel";

            this.m_subtitleLabel.Name = "m_subtitleLabel";

            this.m_headerSeparator.Name = "m_headerSeparator";
            this.m_headerSeparator.Location = new Point(0, 58);
            this.m_headerSeparator.Size = new Size(576, 2);
            this.m_headerSeparator.TabStop = false;

            this.Controls.Add(this.m_headerPicture);
            this.Controls.Add(this.m_titleLabel);
            this.Controls.Add(this.m_subtitleLabel);
            this.Controls.Add(this.m_headerSeparator);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "InteriorWizardPage";
            this.Size = new Size(576, 368);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Button that swaps its BackgroundImage among normal, hover, pressed and disabled pictures as
 * mouse, focus and enabled state change. The IsHover flag remembers whether the pointer is over
 * the button, so a mouse release or a return to enabled shows the hover picture rather than the
 * normal one. Leaving the button and losing focus both clear that flag. A picture left unset is
 * null, so in that state the button has no background image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SuperRumble_Launcher
{
    public class ImageButton : Button
    {
        /// <summary>
        /// Set on mouse enter, cleared on leave and on focus loss, and read on mouse up and on
        /// enable.
        /// </summary>
        private bool IsHover;      //保存图片的鼠标效果

        /// <summary>
        /// With DefaultValue(null) the designer writes no value for an unset image, and Localizable
        /// lets each culture keep its own image in resources.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        public virtual Image HoverImage { get; set; }               //定义获取和设置悬空时对象的显示效果

        [DefaultValue(null)]
        [Localizable(true)]
        public virtual Image PressedImage { get; set;}              //定义获取和设置点击时对象的显示效果

        [DefaultValue(null)]
        [Localizable(true)]
        public virtual Image NoramlImage                            //定义获取和设置初始化时对象的显示效果
        {
            get { return m_NoramlImage; }
            set
            {
                m_NoramlImage = value;
                // The designer sets this after the constructor has run, so the normal picture
                // becomes the first one here, unless a background was given already.
                if (this.BackgroundImage == null)
                    this.BackgroundImage = value;
            }
        }
        /// <summary>
        /// Backing field for NoramlImage, which is also what the leave, lost-focus and mouse-up
        /// handlers restore.
        /// </summary>
        private Image m_NoramlImage;

        [DefaultValue(null)]
        [Localizable(true)]
        public virtual Image DisableImage { get; set; }             //定义获取和设置禁用时对象的显示效果

        //初始化对象鼠标效果，并进行相关事件绑定
        public ImageButton()
        {
            // NoramlImage is still null at this point, so this leaves the button without a
            // background.
            this.BackgroundImage = NoramlImage;
            this.MouseDown += new MouseEventHandler(OnImageButtonMouseDown);
            this.EnabledChanged += new EventHandler(OnImageButtonEnabledChanged);
            this.MouseEnter += new EventHandler(OnImageButtonMouseEnter);
            this.MouseLeave += new EventHandler(OnImageButtonMouseLeave);
            this.MouseUp += new MouseEventHandler(OnImageButtonMouseUp);
            this.LostFocus += new EventHandler(OnImageButtonLostFocus);
        }
      
        //按钮可用状态事件处理函数
        protected void OnImageButtonEnabledChanged(object sender, EventArgs e)
        {
            if(this.Enabled)
            {
                // If the button is re-enabled while the pointer is still over it, the hover
                // picture comes back instead of the normal one.
                if(IsHover)
                    this.BackgroundImage = HoverImage;
                else
                    this.BackgroundImage = NoramlImage;
            }
            else
                this.BackgroundImage = DisableImage;
        }

        //鼠标按下事件处理函数
        protected void OnImageButtonMouseDown(object sender, MouseEventArgs e)
        {
            // No button check, so a right or middle press also shows the pressed picture.
            this.BackgroundImage = PressedImage;
        }

        //鼠标进入事件处理函数
        protected void OnImageButtonMouseEnter(object sender, EventArgs e)
        {
            IsHover = true;
            this.BackgroundImage = HoverImage;
        }

        //鼠标离开事件处理函数
        protected void OnImageButtonMouseLeave(object sender, EventArgs e)
        {
            IsHover = false;
            this.BackgroundImage = NoramlImage;
        }

        //鼠标弹起事件处理函数
        protected void OnImageButtonMouseUp(object sender, MouseEventArgs e)
        {
            // When the mouse is released outside the button, MouseLeave has already cleared
            // IsHover, so the normal picture is shown.
            if (IsHover)
                this.BackgroundImage = HoverImage;
            else
                this.BackgroundImage = NoramlImage;
        }

        //对象失去焦点的事件处理函数
        protected void OnImageButtonLostFocus(object sender, EventArgs e)
        {
            // Tabbing away while hovering clears the flag, so a later mouse up shows the normal
            // picture until the pointer enters again.
            IsHover = false;
            this.BackgroundImage = NoramlImage;
        }
    }
}

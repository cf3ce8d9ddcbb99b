/*
 * Supplies the control factory table: the constructor passes RegisterComponent the full type name
 * of each of twelve control types together with a factory for it. Each factory is a private method
 * that only calls that type's constructor with the given name and parent. None of them calls
 * Create, so a control built this way has no Unity components bound yet. A new control type needs
 * its own factory method and a matching registration line here.
 */
namespace U2D.ViewModel.Dlgs.Ctrls {
    /// <summary>
    /// 静态组件集
    /// </summary>
    public class ComponentSet : InternalComponentSet {
        public ComponentSet() {
            // FullName keys include the namespace, for example U2D.ViewModel.Dlgs.Ctrls.Button
            // rather than Button.
            this.RegisterComponent(typeof(Button).FullName, this.CreateButton);
            this.RegisterComponent(typeof(CheckBox).FullName, this.CreateCheckBox);
            this.RegisterComponent(typeof(GroupBox).FullName, this.CreateGroupBox);
            this.RegisterComponent(typeof(ImageButton).FullName, this.CreateImageButton);
            this.RegisterComponent(typeof(Label).FullName, this.CreateLabel);
            this.RegisterComponent(typeof(ListBox).FullName, this.CreateListBox);
            this.RegisterComponent(typeof(PopupList).FullName, this.CreatePopupList);
            this.RegisterComponent(typeof(Radio).FullName, this.CreateRadio);
            this.RegisterComponent(typeof(ScrollBar).FullName, this.CreateScrollBar);
            this.RegisterComponent(typeof(Slider).FullName, this.CreateSlider);
            // Sprite here is this namespace's control class; the file does not import UnityEngine,
            // so UnityEngine.Sprite is not in scope.
            this.RegisterComponent(typeof(Sprite).FullName, this.CreateSprite);
            this.RegisterComponent(typeof(TextBox).FullName, this.CreateTextBox);
  
        }
        /// <summary>
        /// Every factory shares the (name, parent) signature that the registration expects, and it
        /// returns the control typed as CmdTarget.
        /// </summary>
        private CmdTarget CreateButton(string name, CmdTarget parent) {
            return new Button(name, parent);
        }
        private CmdTarget CreateCheckBox(string name, CmdTarget parent) {
            return new CheckBox(name, parent);
        }
        private CmdTarget CreateGroupBox(string name, CmdTarget parent) {
            return new GroupBox(name, parent);
        }
        private CmdTarget CreateImageButton(string name, CmdTarget parent) {
            return new ImageButton(name, parent);
        }
        private CmdTarget CreateLabel(string name, CmdTarget parent) {
            return new Label(name, parent);
        }
        private CmdTarget CreateListBox(string name, CmdTarget parent) {
            return new ListBox(name, parent);
        }
        private CmdTarget CreatePopupList(string name, CmdTarget parent) {
            return new PopupList(name, parent);
        }
        private CmdTarget CreateRadio(string name, CmdTarget parent) {
            return new Radio(name, parent);
        }
        private CmdTarget CreateScrollBar(string name, CmdTarget parent) {
            return new ScrollBar(name, parent);
        }
        private CmdTarget CreateSlider(string name, CmdTarget parent) {
            return new Slider(name, parent);
        }
        private CmdTarget CreateSprite(string name, CmdTarget parent) {
            return new Sprite(name, parent);
        }
        private CmdTarget CreateTextBox(string name, CmdTarget parent) {
            return new TextBox(name, parent);
        }
    }
}

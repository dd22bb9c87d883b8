/*
 * A menu entry that adds an image, an optional check state and radio-style groups to MenuItem.
 * IsChecked drives IsCheckedSymbol through a property callback. Mouse-enter either opens this
 * entry's submenu or closes open siblings. A click updates the check state and then walks up the
 * ParentMenu chain to close the whole menu from its root.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace ColorWheel.Controls.Toolbar
{
    public class MenuSubItem : MenuItem
    {
        #region Dependency Properties
        /// <summary>
        /// DependencyProperty for the ImageSource of the ToolItem
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MenuSubItem), new PropertyMetadata(default(ImageSource)));
        #endregion


        //For C#
        public event PropertyChangedEventHandler PropertyChanged;

        // for C#
        /// <summary>
        /// This method fires the PropertyChanged Event
        /// It has to exist on classes that need to notify the view of changes - it allows 
        /// binding to update the displayed values after non-initial changes.
        /// </summary>
        /// <param name="name">this is the name of the property we changed</param>
        public void FirePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)this.GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Null means the item is not checkable, and OnClicked then skips all check handling.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(MenuSubItem), new PropertyMetadata(default(bool?), IsCheckedChanged));
        public bool? IsChecked
        {
            get { return (bool?)this.GetValue(IsCheckedProperty); }
            set { this.SetValue(IsCheckedProperty, value); }
        }

        // Runs for markup and bindings too, which bypass the setter.
        private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // True gives a non-empty marker string; false and null give an empty one.
            var item = d as MenuSubItem;
            bool? value = (bool?)e.NewValue;
            if (value == null || value == false)
                item.IsCheckedSymbol = string.Empty;
            else
                item.IsCheckedSymbol = "a";
        }

        public static readonly DependencyProperty IsCheckedSymbolProperty =
            DependencyProperty.Register("IsCheckedSymbol", typeof(string), typeof(MenuSubItem), new PropertyMetadata(""));
        public string IsCheckedSymbol
        {
            get { return (string)this.GetValue(IsCheckedSymbolProperty); }
            set { this.SetValue(IsCheckedSymbolProperty, value); }
        }

        public MenuSubItem()
        {
            this.DefaultStyleKey = typeof(MenuSubItem);

            // Sample text, shortcut and icon are shown only at design time.
            if (Global.IsVsDesignMode)
            {
                this.Text = "MenuSubItem (Design Time)...";
                this.Shortcut = "Ctrl+Alt+Del";
                this.ImageSource = new BitmapImage(new Uri("/ColorWheel.Controls.Toolbar;component/Assets/Icons/star.png", UriKind.Relative));
            }
        }

        protected override void ItemMouseEnter()
        {
            Highlight = true;

            // If a sibling is already open, hovering switches to this entry, and an entry with its
            // own items also opens. Otherwise every open sibling is closed.
            if (ParentMenu.IsAnySubItemOpen || SubItems.Count > 0)
            {
                OpenSubMenu();
            }
            else
            {
                // close anything that might be open
                ParentMenu.CloseAllSubItems();
            }
        }

        protected override void OnClicked()
        {
            if (IsEnabled)
            {
                // Without a group, a click toggles the check state (true to false and back). In a
                // group, a click always sets it to true, like a radio button.
                if (IsChecked != null)
                {
                    // special group behavior
                    string group = Group;
                    if (string.IsNullOrEmpty(group))
                    {
                        IsChecked = !IsChecked; // toggle
                    }
                    else
                    {
                        IsChecked = true;
                    }

                    // Other items of the same group are unchecked; they are found only among the
                    // parent MenuItem's SubItems.
                    if (IsChecked == true && !string.IsNullOrEmpty(group))
                    {
                        // reset items in group
                        foreach (var a in (ParentMenu as MenuItem).SubItems)
                        {
                            var b = a as MenuSubItem;
                            if (b != null && b.Group == group && b != this)
                            {
                                b.IsChecked = false;
                            }
                        }
                    }
                }
                
                // Disabled items do nothing on click, not even closing the menu.
                CloseAtRoot();
            }
        }

        
        /// <summary>
        /// Climbs while the parent is a MenuItem. The first parent that is not one, such as a
        /// MenuBar, closes all its sub items, which closes the whole chain.
        /// </summary>
        protected void CloseAtRoot()
        {
            MenuItem a = this;
            while ((a.ParentMenu as MenuItem) != null)
            {
                a = a.ParentMenu as MenuItem;
            }
            a.ParentMenu.CloseAllSubItems();
        }
    }
}

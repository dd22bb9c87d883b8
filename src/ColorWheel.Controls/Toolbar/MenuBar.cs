/*
 * A toolbar control that hosts its SubItems in a StackPanel from its template and can collapse
 * that panel. Any change to the collection or its replacement rebuilds the panel once the template
 * has been applied. Each item is detached from its old Panel, given the bar's DataContext and, if
 * it is a submenu, linked back to the bar. Through IMenuParent, submenus ask the bar to close
 * their open siblings, so only one stays open at a time.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using ColorWheel.Controls.Toolbar;

namespace ColorWheel.Controls.Toolbar
{
    /// <summary>
    /// With ContentProperty set, child elements written in markup go into SubItems.
    /// </summary>
    [ContentProperty("SubItems")]
    [TemplatePart(Name = "ExpandCollaseBorder", Type = typeof(Border))]
    [TemplatePart(Name = "LayoutRoot", Type = typeof(Border))]
    [TemplatePart(Name = "ItemContainer", Type = typeof(StackPanel))]
    public class MenuBar : Control, IMenuParent, INotifyPropertyChanged
    {
        /// <summary>
        /// These strings must match the part names in the control template, spelling included.
        /// </summary>
        private const string LayoutRoot = "LayoutRoot";
        private const string ItemContainer = "ItemContainer";
        private const string ExpandCollapseBorder = "ExpandCollaseBorder";

        /// <summary>
        /// This is null when the template lacks the part or the part is not a ToggleButton; in that
        /// case clicks are not wired.
        /// </summary>
        private ToggleButton m_expand;
        /// <summary>
        /// Null until OnApplyTemplate finds the panel; methods that touch it check for null first.
        /// </summary>
        private StackPanel m_container;
        private Border m_root;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This property stores the SubItems this item should display when opened
        /// </summary>
        public static readonly DependencyProperty SubItemsProperty =
            DependencyProperty.Register("SubItems", typeof(ObservableCollection<FrameworkElement>), typeof(MenuBar), new PropertyMetadata(null, new PropertyChangedCallback(SubItemsChanged)));
        public ObservableCollection<FrameworkElement> SubItems
        {
            get { return (ObservableCollection<FrameworkElement>)this.GetValue(SubItemsProperty); }
            set { this.SetValue(SubItemsProperty, value); }
        }

        private static void SubItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Replacing the collection moves the CollectionChanged handler onto the new one and
            // rebuilds the panel.
            if (e.OldValue != e.NewValue)
            {
                var s = d as MenuBar;
                if (e.OldValue != null)
                    (e.OldValue as ObservableCollection<FrameworkElement>).CollectionChanged -= s.ToolbarCollectionChanged;
                if (e.NewValue != null)
                    (e.NewValue as ObservableCollection<FrameworkElement>).CollectionChanged += s.ToolbarCollectionChanged;
                // The handler ignores its arguments, so calling it with null just rebuilds the
                // panel.
                s.ToolbarCollectionChanged(s, null);
            }
        }

        public static readonly DependencyProperty CollapsedProperty =
            DependencyProperty.Register("Collapsed", typeof(bool), typeof(MenuBar), new PropertyMetadata(false, CollapsedChanged));
        public bool Collapsed
        {
            get { return (bool)this.GetValue(CollapsedProperty); }
            set { this.SetValue(CollapsedProperty, value); }
        }

        private static void CollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != e.NewValue)
            {
                var m = d as MenuBar;
                m.ExpandCollapse();
            }
        }

        /// <summary>
        /// The property default is null, so each bar gets its own collection here. Setting it runs
        /// SubItemsChanged, which hooks the collection; the panel does not exist yet, so nothing is
        /// built until the template is applied.
        /// </summary>
        public MenuBar()
        {
            this.DefaultStyleKey = typeof(MenuBar);
            this.SubItems = new ObservableCollection<FrameworkElement>();
        }

        /// <summary>
        /// The getter below never reads this property; it derives the arrow from Collapsed, and
        /// ExpandCollapse raises PropertyChanged for it.
        /// </summary>
        public static readonly DependencyProperty ExpandCollapseTextProperty =
            DependencyProperty.Register("ExpandCollapseText", typeof(string), typeof(MenuBar), new PropertyMetadata("«", null));
        public string ExpandCollapseText
        {
            get { return Collapsed ? "»" : "«"; }
        }

        /// <summary>
        /// Go through the toolbar items collection invalidating each one
        /// </summary>
        public void InvalidateMenuItems()
        {
            // Before the template is applied this does nothing, and OnApplyTemplate calls it
            // again.
            if (m_container != null)
            {
                m_container.Children.Clear();
                if (this.SubItems == null)
                    return;
                foreach (FrameworkElement item in this.SubItems)
                {
                    // An element can sit in only one panel, so it is removed from its old Panel
                    // first. Parents that are not Panels are left as they are.
                    if (item.Parent != null && item.Parent as Panel != null)
                    {
                        (item.Parent as Panel).Children.Remove(item);
                    }

                    m_container.Children.Add(item);
                    // The DataContext is copied only at rebuild time; a later DataContext change
                    // on the bar does not reach items until the panel is rebuilt.
                    item.DataContext = this.DataContext;
                    // Linking the item back lets it call NotifySubItemOpen and CloseAllSubItems on
                    // this bar.
                    if (item as ISubMenu != null)
                        (item as ISubMenu).ParentMenu = this;
                }
            }
        }

        /// <summary>
        /// Hides or Shows the stackpanel
        /// </summary>
        protected virtual void ExpandCollapse()
        {
            Visibility visFlag = this.Collapsed ? Visibility.Collapsed : Visibility.Visible;
            // Comparing against the current visibility means PropertyChanged fires only when the
            // panel actually changes state.
            if (m_container != null && m_container.Visibility != visFlag)
            {
                m_container.Visibility = visFlag;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ExpandCollapseText"));
            }
        }

        /// <summary>
        /// Invoked when the Toolbar Collection changes.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The notify collection changed event data.</param>
        private void ToolbarCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.InvalidateMenuItems();
        }

        /// <summary>
        /// Handles the TemplatePart of the parent ContentControl.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Missing parts give null, and parts of the wrong type also give null through the
            // as-casts.
            this.m_container = this.GetTemplateChild(ItemContainer) as StackPanel;
            this.m_root = this.GetTemplateChild(LayoutRoot) as Border;
            this.m_expand = this.GetTemplateChild(ExpandCollapseBorder) as ToggleButton;
            if (this.m_expand != null)
                m_expand.Click += new RoutedEventHandler(OnExpandClick);

            // This builds the items now that the panel exists.
            this.ToolbarCollectionChanged(this, null);
            // Collapsed may have been set before the panel existed.
            this.ExpandCollapse();
        }

        #region Open-Close SubItems
        /// <summary>
        /// Expand/Collapse clicked
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Arguments of clicked event</param>
        private void OnExpandClick(object sender, RoutedEventArgs e)
        {
            if (this.m_container != null)
            {
                // Setting Collapsed already runs ExpandCollapse through CollapsedChanged, so the
                // second call finds the visibility already matching and does nothing.
                Collapsed = !Collapsed;
                ExpandCollapse();
            }
        }

        /// <summary>
        /// Notify SubItems that one has opened, so others that are open will close
        /// </summary>
        public void NotifySubItemOpen(FrameworkElement e)
        {
            // References are compared, so passing null closes every ISubMenu child;
            // CloseAllSubItems relies on this.
            foreach (var a in this.SubItems)
            {
                if (a is ISubMenu && a != e)
                {
                    (a as ISubMenu).IsOpen = false;
                }
            }
        }

        public void CloseAllSubItems()
        {
            NotifySubItemOpen(null);
        }

        /// <summary>
        /// True as soon as any ISubMenu child reports IsOpen as true; other children are skipped.
        /// </summary>
        public bool IsAnySubItemOpen
        {
            get
            {
                foreach (var a in SubItems)
                {
                    if (a as ISubMenu != null)
                    {
                        if ((a as ISubMenu).IsOpen == true)
                            return true;
                    }
                }

                return false;
            }
        }
        #endregion

        public Point? PopupOffset
        { 
            get { return null; }
        }
    }
}

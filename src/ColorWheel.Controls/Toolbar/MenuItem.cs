namespace ColorWheel.Controls.Toolbar
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Markup;
	using System.Windows.Media;
    using ColorWheel.Controls;

	#endregion

	/// <summary>
	/// Toolbar entry that runs its click handlers when it has no sub-items, and otherwise opens a
	/// pop-up list of them. It acts both as a sub-menu of its ParentMenu and as the parent of its
	/// own SubItems.
	/// </summary>
	[TemplatePart(Name = LayoutRoot, Type = typeof(StackPanel))]
	[TemplateVisualState(GroupName = "CommonState", Name = "Normal")]
	[TemplateVisualState(GroupName = "CommonState", Name = "Highlight")]
	[TemplateVisualState(GroupName = "CommonState", Name = "Disabled")]
	[ContentProperty("SubItems")]
	public class MenuItem : Control, ISubMenu, IMenuParent
	{
		#region Implementation Fields

		protected const string LayoutRoot = "LayoutRoot";
		protected FrameworkElement m_border;
		protected IMenuParent m_menuParent;
		protected bool m_isOpen;
		protected bool m_capture;
		protected Popup m_popup;
		protected MenuPopupContent m_content;
		/// <summary>
		/// Screen position last given to the pop-up. Child entries read it through PopupOffset to
		/// place their own pop-ups beside this one.
		/// </summary>
		protected Point? m_offset;
		protected bool m_highlight;

		#endregion

		#region Event Definitions

		public event EventHandler Click;

		#endregion

		#region Constructors

		public MenuItem()
		{
			this.DefaultStyleKey = typeof(MenuItem);

			// Set up default SubItems collection
			this.SubItems = new ObservableCollection<FrameworkElement>();

			// Cleared here and set again by ResetSubItemCollection once the template is applied
			// and the sub-items are known.
			this.SubItemSymbol = string.Empty;

			#region Design Mode Properties

			if(Global.IsVsDesignMode)
			{
				this.Text = "Design Time";
			}

			#endregion
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// This is the action that is preformed when the user clicks the menu item.
		/// It is run after the Click event and the Command.
		/// </summary>
		public Action ClickAction { get; set; }

		#region Dependency Property - Command

		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
			"Command", 
			typeof(System.Windows.Input.ICommand), 
			typeof(MenuItem), 
			new PropertyMetadata(null,null));

		public System.Windows.Input.ICommand Command
		{
			get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		#endregion

		#region Dependency Property - SubItems

		public static readonly DependencyProperty SubItemsProperty =
			DependencyProperty.Register(
			"SubItems", 
			typeof(ObservableCollection<FrameworkElement>), 
			typeof(MenuItem), 
			new PropertyMetadata(null, new PropertyChangedCallback(SubItemsChanged)));

		public ObservableCollection<FrameworkElement> SubItems
		{
			get { return (ObservableCollection<FrameworkElement>)GetValue(SubItemsProperty); }
			set { SetValue(SubItemsProperty, value); }
		}

		private static void SubItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Assigning a new collection moves its items into the pop-up panel. Adding to the
			// existing collection does not, and those items are only picked up on the next reset.
			if(e.OldValue != e.NewValue)
			{
				(d as MenuItem).ResetSubItemCollection();
			}
		}

		#endregion

		#region Dependency Property - Category

		public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(string), typeof(MenuItem), new PropertyMetadata("", null));
		public string Category
		{
			get { return (string)GetValue(CategoryProperty); }
			set { SetValue(CategoryProperty, value); }
		}

		#endregion

		#region Dependency Property - Id

		public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(string), typeof(MenuItem), new PropertyMetadata("", null));
		public string Id
		{
			get { return (string)GetValue(IdProperty); }
			set { SetValue(IdProperty, value); }
		}

		#endregion

		#region Dependency Property - Group

		public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof(string), typeof(MenuItem), new PropertyMetadata("", null));

		public string Group
		{
			get { return (string)GetValue(GroupProperty); }
			set { SetValue(GroupProperty, value); }
		}

		#endregion

		#region Dependency Property - Shortcut

		/// <summary>
		/// Registered with MenuSubItem as the owner type, unlike the other properties here.
		/// </summary>
		public static readonly DependencyProperty ShortcutProperty = DependencyProperty.Register("Shortcut", typeof(string), typeof(MenuSubItem), new PropertyMetadata("", null));
		public string Shortcut
		{
			get { return (string)GetValue(ShortcutProperty); }
			set { SetValue(ShortcutProperty, value); }
		}

		#endregion

		#region Dependency Property - Text

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MenuItem), new PropertyMetadata("", null));
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		#endregion

		#region Dependency Property - SubItemSymbol

		public static readonly DependencyProperty SubItemSymbolProperty = DependencyProperty.Register("SubItemSymbol", typeof(string), typeof(MenuItem), new PropertyMetadata("", null));
		public string SubItemSymbol
		{
			get { return (string)GetValue(SubItemSymbolProperty); }
			set { SetValue(SubItemSymbolProperty, value); }
		}

		#endregion

		#region Clonable Properties

		public IMenuParent ParentMenu
		{
			get { return m_menuParent; }
			set { m_menuParent = value; }
		}

		#endregion

		#endregion

		#region Overriden Methods

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			
			// The template part is read as any element, so a StackPanel or a Border serves. Without
			// it, no mouse handlers are attached.
			m_border = base.GetTemplateChild(LayoutRoot) as FrameworkElement;

			// The pop-up must exist before ResetSubItemCollection runs below, because the reset
			// does nothing without it.
			CreatePopup();

			if(m_border != null)
			{
				m_border.MouseEnter += (s, e) =>
				{
					ItemMouseEnter();
				};

				m_border.MouseLeave += (s, e) =>
				{
					//Remove Highlight only if not open
					if(!IsOpen || !m_capture)
					{
						Highlight = false;
					}
				};

				this.MouseLeftButtonDown += (s, e) =>
				{
					// Only an entry with no sub-items counts as clicked. Its handlers run in this
					// order: OnClicked, then the Click event, then Command, then ClickAction.
					if(this.SubItems.Count == 0)
					{
						IsOpen = false;

						// Call virtual method
						OnClicked();

						if (this.Click != null)
						{
							this.Click(this, EventArgs.Empty);
						}

						// Do command
						if(this.Command != null && this.Command.CanExecute(this))
						{
							this.Command.Execute(this);
						}

                        if (this.ClickAction != null)
                        {
                            this.ClickAction();
                        }
					}
					else
					{
						IsOpen = true;
					}

					//Set Highlight True when clicked.
					Highlight = true;
				}; 
			}

			ResetSubItemCollection();

            // The template starts out in Normal or Disabled because the Highlight setter is the
            // only other place that changes the visual state.
            if (!this.IsEnabled)
            {
                VisualStateManager.GoToState(this, "Disabled", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", false);
            }
		}

		#endregion

		#region Virtual Methods

		/// <summary>
		/// This method is called when an item is clicked
		/// </summary>
		protected virtual void OnClicked()
		{
		}

		/// <summary>
		/// This method is called when the mouse moves over the menu item.
		/// This base function will open sub-menus automatically for the menu item.
		/// </summary>
		protected virtual void ItemMouseEnter()
		{
			// Make sure we have a parent
			if(this.ParentMenu != null)
			{
				//Add Highlight to Mouse event
				Highlight = true;

				// Once any sibling is open, hovering is enough to switch to this entry. Otherwise
				// hovering closes all siblings, and a click is needed to open one.
				if(ParentMenu.IsAnySubItemOpen)
				{
					OpenSubMenu();
				}
				else
				{
					ParentMenu.CloseAllSubItems();
				}
			}
		}

		/// <summary>
		/// This is called in OnApplyTemplate to create the popup
		/// that will contain all the Sub-menu items.  The Popup is
		/// only a vessel for creating the menu content outside of visual
		/// parents.  The Popup itself is completely invisible to the user.
		/// </summary>
		protected virtual void CreatePopup()
		{
			m_popup = MenuPopupContent.CreatePopup(out m_content);
			// Wait for template to be applied
			m_content.TemplateApplied += (s, e) =>
			{
				// The panel only exists once the template is applied. If the pop-up was opened
				// before that, it could not be placed then, so it is placed now.
				OnPopupCreated();
			};
		}

		/// <summary>
		/// This is called after the popup and its panels have been created.
		/// </summary>
		private void OnPopupCreated()
		{
			// Opened too soon, template not applied yet
			if (m_popup.IsOpen)
			{
				PositionPopup();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Call this method to put the sub item children into the panel of 
		/// the popup window panel.
		/// This is a private method to the Root item to prevent children from being added
		/// to the parent collection.
		/// </summary>
		private void ResetSubItemCollection()
		{
			// Ensure that the popup is properly set up
			if(m_popup != null && m_content.Stack != null)
			{
				// Clearing the panel first lets this run repeatedly without adding the same
				// children twice.
				m_content.Stack.Children.Clear();
				foreach(FrameworkElement subitem in this.SubItems)
				{
					m_content.Stack.Children.Add(subitem);
					subitem.DataContext = this.DataContext;

					// Set up MenuSubItem objects if that is what this is.
					if (subitem as MenuSubItem != null)
					{
						(subitem as MenuSubItem).ParentMenu = this;
						(subitem as MenuSubItem).Highlight = false;
					}
					
				}

				InvalidateChildEnabled();
			}

			// Set SubItemSymbol
			if(this.SubItems.Count > 0)
			{
				
				// "4" is the symbol shown when the entry has sub-items. An empty string hides it.
				SubItemSymbol = "4";
			}
			else
			{
				SubItemSymbol = string.Empty;
			}
		}

		/// <summary>
		/// If this is true, Toggle Visual State
		/// </summary>
		protected virtual bool Highlight
		{
			get { return this.m_highlight; }
			set 
			{
				// if item is disabled. Cannot highlight
				if (!IsEnabled)
				{
					VisualStateManager.GoToState(this, "Disabled", false);
					return;
				}

				m_highlight = value;

				if (value)
				{
					VisualStateManager.GoToState(this, "Highlight", false);
				}
				else
				{
					VisualStateManager.GoToState(this, "Normal", false);
				}
			}
		}

		/// <summary>
		/// This method invalidates the IsEnabled property on MenuItem Children
		/// </summary>
		protected void InvalidateChildEnabled()
		{
			foreach(FrameworkElement fe in this.SubItems)
			{
				// Set up MenuSubItem objects if that is what this is.
				if(fe as MenuItem != null)
				{
					// Set command enabled
					if((fe as MenuItem).Command != null)
					{
						(fe as MenuItem).IsEnabled = (fe as MenuItem).Command.CanExecute(fe);

						if ((fe as MenuItem).IsEnabled)
						{
							VisualStateManager.GoToState(fe as Control, "Normal", false);
						}
						else
						{
							VisualStateManager.GoToState(fe as Control, "Disabled", false);
						}
					}
				}
			}
		}

		protected void OpenSubMenu()
		{
			#region Root Node Only Handling

			// Root Node Handling
			if(ParentMenu != null)
			{
				if(IsOpen == false)
				{
					InvalidateChildEnabled();

					// Notify Parent to close siblings
					if(ParentMenu != null)
					{
						ParentMenu.NotifySubItemOpen(this);
					}

					// Show windows, intercept root input
					if(m_popup != null)
					{ 
						if(this.SubItems.Count > 0)
						{
							// Make sure that the panel has already been created!
							if (m_content.Stack != null)
							{
								// Placed only when the panel already exists. Otherwise
								// OnPopupCreated places it once the template is applied.
								PositionPopup();
							}

							m_popup.IsOpen = true;

							// capture main window mouse down messages
							CaptureTrackMouse();
						}
						else
						{
							m_popup.IsOpen = false;
						} 
					}
				}
			}
			#endregion

			m_isOpen = true;
		}

		/// <summary>
		/// Call to move popups to where they are supposed to be.
		/// </summary>
		private void PositionPopup()
		{
			// Move popup
			FrameworkElement f = Application.Current.RootVisual as FrameworkElement;

			Point popupPoint = new Point();

			//Check If Popup follows a specific path
			if (!ParentMenu.PopupOffset.HasValue)
			{
				//Default popup position
				GeneralTransform gt = this.TransformToVisual(f);
				popupPoint = gt.Transform(new Point(0, this.ActualHeight));
			}
			else
			{
				//Use PopupOffset
				popupPoint.X = GetHorizontalOffset() + 5;
				popupPoint.Y = GetVerticalOffset();
			}

			m_popup.HorizontalOffset = popupPoint.X;
			m_popup.VerticalOffset = popupPoint.Y;
			m_offset = popupPoint;

			//ResetSubitems to accurately check size
			ResetSubItemCollection();

			// Handle Right Boundary
			if(m_popup.HorizontalOffset + m_content.ActualWidth > f.ActualWidth)
			{
				// Keeps a 5-pixel margin from the window edge. For example, with a 800-wide window
				// and a 200-wide pop-up at X=700, the pop-up moves to 595.
				m_popup.HorizontalOffset = f.ActualWidth - m_content.ActualWidth - 5;
			}
		}

		public double GetVerticalOffset()
		{
			double offset = 0;
			// Add spacing for other elements.
			if(ParentMenu == null)
			{
				return 0;
			}

			// This entry's Y offset is the sum of the heights of the siblings above it. For
			// example, two 24-high entries above give 48 plus the parent's Y.
			foreach(FrameworkElement f in ParentMenu.SubItems)
			{
				if(f == this)
				{
					break;
				}
				else
				{
					offset += f.ActualHeight;
				}
			}

			// Callers must ensure PopupOffset has a value. Value throws when it is null.
			return offset + ParentMenu.PopupOffset.Value.Y;
		}

		public double GetHorizontalOffset()
		{
			if (ParentMenu == null)
			{
				return 0;
			}

			// Adds this entry's width to the parent's X, so the child list starts at the right
			// edge of this entry.
			return this.ActualWidth + ParentMenu.PopupOffset.Value.X;
		}

		protected FrameworkElement RootElement
		{
			get
			{
				FrameworkElement result = this;
				while(result.Parent as FrameworkElement != null)
				{
					result = result.Parent as FrameworkElement;
				}

				return result;
			}
		}

		public void HideSubMenu()
		{
			this.ReleaseMouseTrack();

			// Close popup
			if(m_popup != null && this.IsOpen)
			{
				Highlight = false;
				m_popup.IsOpen = false;
				CloseAllSubItems();
			}

			m_isOpen = false;
		}

		public bool IsOpen
		{
			get { return m_isOpen; }
			set 
			{
				if(value == false)
				{
					HideSubMenu();
				}
				else
				{
					OpenSubMenu();
				}
				// Set after Hide or Open run, which overwrites whatever they left in m_isOpen.
				m_isOpen = value;
			}
		}

		/// <summary>
		/// Captures all main window events.
		/// Called automatically.
		/// </summary>
		private void CaptureTrackMouse()
		{
			if(!m_capture)
			{
				// Add handler to root
				FrameworkElement f = Application.Current.RootVisual as FrameworkElement;

				// handledEventsToo is true so that clicks already handled by other controls still
				// close the menu.
				f.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnRootLeftButtonDown), true);
				f.SizeChanged += new SizeChangedEventHandler(OnRootSizeChanged);
				// The flag ensures the root handlers are added only once, and that release removes
				// only handlers that were actually added.
				m_capture = true;
			}
		}

		/// <summary>
		/// Release main window message capture. This should
		/// be called when the item is closed.
		/// </summary>
		private void ReleaseMouseTrack()
		{
			if(m_capture)
			{
				// Remove handler from root
				FrameworkElement f = Application.Current.RootVisual as FrameworkElement;

				// RemoveHandler matches by delegate equality, so a new delegate for the same
				// method removes the one added in CaptureTrackMouse.
				f.RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnRootLeftButtonDown));
				f.SizeChanged -= new SizeChangedEventHandler(OnRootSizeChanged);
				m_capture = false;
			}
		}

		/// <summary>
		/// Handles mouse down on the root element while the
		/// sub menu is open.
		/// </summary>
		private void OnRootLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The handler is attached to the root, so sender is normally the root rather than this
			// entry. In that case any click on the root closes the menu.
			if(sender == this)
			{
				// If the root item was clicked and it is closed, open it
				if(IsOpen == false)
				{
					IsOpen = true;
				}
			}
			else
			{
				// Close if the root was not clicked
				IsOpen = false;

				// If window is hidden, release mouse down capture
				ReleaseMouseTrack();
			}
		}

		private void OnRootSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// close root on size changed
			IsOpen = false;

			// If window is hidden, release mouse down capture
			ReleaseMouseTrack();
		}

		/// <summary>
		/// Checks the subitem collection for an open sub menu.
		/// </summary>
		public bool IsAnySubItemOpen
		{
			get
			{
				foreach(FrameworkElement fe in this.SubItems)
				{
					if((fe is ISubMenu) && (fe as ISubMenu).IsOpen)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Notifies the sub item that it is open. Closes all other children.
		/// The element parameter is exempt from closing
		/// </summary>
		public void NotifySubItemOpen(FrameworkElement e)
		{
			foreach(FrameworkElement fe in this.SubItems)
			{
				if((fe is ISubMenu) && fe != e)
				{
					(fe as ISubMenu).IsOpen = false; //Mutually exclusive!
				}
			}
		}

		public void CloseAllSubItems()
		{
			// Passing null exempts no child, so every sub-menu is closed.
			NotifySubItemOpen(null);
		}

		#endregion

		#region IMenuParent Members

		public Point? PopupOffset
		{
			get { return m_offset; }
		}

		#endregion
	}
}

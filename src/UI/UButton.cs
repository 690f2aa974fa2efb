/*
 * UButton extends Unity's Button so that a click can play a sound, close the View it sits in, and
 * open another View, either straight onto a layer or through TransitionModal, with an optional
 * scene name. Clicks can be dropped while UIManager reports a transition or an on-screen prompt.
 * When colorWhenDisabled is set, Awake and the Interactable setter recolor a list of graphics
 * between two colors. The Inspector region wraps the base Selectable's transition, colors,
 * sprites, animation triggers and navigation as properties. Their Inspect conditions match
 * predicate methods here, such as IsColor and IsExplicit.
 */
#region Header

using System;

using System.Collections;

using System.Collections.Generic;

using System.Linq;

using System.Reflection;

using Audio;

using Inspector;

using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;

#endregion //Header


namespace UI
{
	/// <summary>
	/// Button.
	/// </summary>
	[IgnoreBase]
	public class UButton : Button
	{
		#region Methods

		/// <summary>
		/// Applies the starting recolor so the adjusted graphics match the serialized interactable
		/// state at once, instead of keeping their authored colors until Interactable is first set.
		/// </summary>
		protected override void Awake()
		{
			if( colorWhenDisabled ) 
			{
				Colorize();
			}
		}

		//Colorizes all the adjusted graphics based on the initial and adjusted colors
		private void Colorize()
		{
			for( int i = 0 ; i < adjustedGraphics.Count ; i++ )
			{
				// Interactable graphics get initialColor and the others get adjustedColor; with
				// the defaults, a disabled button's graphics turn white at alpha 0.5.
				adjustedGraphics[i].color = Interactable ? initialColor : adjustedColor;
			}
		}

		/// <summary>
		/// Gates the Colorize calls in Awake and in the Interactable setter; while false, this
		/// class never touches adjustedGraphics.
		/// </summary>
		[SerializeField, Inspect( "IsSprite" )]
		private bool colorWhenDisabled = false;

		[Inspect( -10 )]
		public bool Interactable
		{
			get { return interactable; }
			// Changes made through this property recolor the graphics, but writes to the base
			// interactable property skip Colorize.
			set 
			{
				interactable = value;
				if( colorWhenDisabled ) 
				{
					Colorize();
				}
			}
		}
		
		[SerializeField, Expandable( false ), Inspect]
		protected Audio.AudioItem audio;

		[SerializeField]
		private bool closeView = false;

		[SerializeField, Inspect( 3 )]
		private ViewLayers layer = ViewLayers.Main;

		[SerializeField]
		private bool disabledOnTransition = false;

		[SerializeField]
		private bool disabledWhenPromptActive = false;

		[SerializeField, Inspect( "HasNewMainScreen" )]
		private bool useGateTransition = false;

		[SerializeField, Restrict( "GetMenuType" )]
		private string scene = string.Empty;

		[SerializeField, HideInInspector]
		private string menu;

		/// <summary>
		/// Unity cannot serialize System.Type, so the type is kept in menu as an assembly-qualified
		/// name. The getter returns null for an empty name, and also when Type.GetType cannot
		/// resolve it.
		/// </summary>
		[Expandable( false ), Inspect( 2 ), Restrict( "GetMenuType" )]
		private Type Menu
		{
			get
			{
				return string.IsNullOrEmpty( menu ) ? null : Type.GetType( menu );
			}

			set
			{
				// Null clears the stored name, which makes OnPointerClick skip navigation.
				if( value == null )
				{
					menu = string.Empty;

					return;
				}

				menu = value.AssemblyQualifiedName;
			}
		}

		/// <summary>
		/// Builds the choices for Menu: a leading null entry for no target, followed by every type
		/// in each loaded assembly that is assignable to View, including View itself.
		/// </summary>
		private IList GetMenuType()
		{
			List<Type> menuTypes = new List<Type>()
			{
				null
			};

			Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach( Assembly loadedAssembly in loadedAssemblies )
			{
				menuTypes.AddRange( loadedAssembly.GetTypes().Where( x => typeof( View ).IsAssignableFrom( x ) ) );
			}

			return menuTypes;
		}

		/// <summary>
		/// True only when a menu is set and it targets the Main layer; this is the condition
		/// attached to useGateTransition.
		/// </summary>
		private bool HasNewMainScreen()
		{
			return layer == ViewLayers.Main && !string.IsNullOrEmpty( menu );
		}

		private bool HasNoScreen()
		{
			return string.IsNullOrEmpty( menu );
		}

		private bool IsColor()
		{
			return transition == Selectable.Transition.ColorTint;
		}

		private bool IsColorOrSprite()
		{
			return transition == Selectable.Transition.ColorTint || transition == Selectable.Transition.SpriteSwap;
		}

		private bool IsSprite()
		{
			return transition == Selectable.Transition.SpriteSwap;
		}

		private bool IsAnimation()
		{
			return transition == Selectable.Transition.Animation;
		}

		protected bool IsExplicit()
		{
			return navigation.mode == UnityEngine.UI.Navigation.Mode.Explicit;
		}

		/// <summary>
		/// The UIManager guards run before base.OnPointerClick, so a blocked click fires no onClick
		/// listeners. The Interactable check after it stops the sound, the close and the navigation
		/// for a disabled button. The current view is closed before the new one is shown.
		/// </summary>
		public override void OnPointerClick( PointerEventData eventData )
		{
			if( disabledOnTransition && UIManager.Transitioning ) return;

			if( disabledWhenPromptActive && UIManager.PromptOnScreen ) return;

			base.OnPointerClick( eventData );

			if( !Interactable ) return;

			if( audio != null ) AudioManager.Play( audio );

			if( closeView )
			{
				// GetComponentInParent also checks this GameObject, so the nearest View at or
				// above the button is closed.
				View activeView = GetComponentInParent<View>();

				if( activeView != null )
				{
					UIManager.CloseView( activeView );
				}
			}

			Type menuToTransition = Menu;

			if( menuToTransition != null )
			{
				if( useGateTransition )
				{
					// An empty scene name goes through TransitionModal with the menu type only.
					// Any other name is passed along with the menu type.
					if( scene == string.Empty )
					{
						TransitionModal.TransitionTo( menuToTransition );
					}
					else
					{
						TransitionModal.TransitionTo( scene, menuToTransition );
					}
				}
				else
				{
					// Without the gate transition, the view is shown directly on the configured
					// layer.
					UIManager.ShowView( menuToTransition, layer );
				}
			}
		}

		#endregion // Methods

		#region Inspector

		[Inspect( -9 )]
		private Selectable.Transition Transition
		{
			get { return transition; }
			set { transition = value; }
		}

		[Inspect( "IsColorOrSprite" )]
		private Graphic TargetGraphic
		{
			get { return targetGraphic; }
			set { targetGraphic = value; }
		}

		[Inspect( "IsColor" )]
		private Color NormalColor
		{
			get { return colors.normalColor; }
			set
			{
				// ColorBlock is a struct, so it is copied, changed and assigned back; changing
				// colors.normalColor in place would only alter a copy. The other Color,
				// SpriteState, AnimationTriggers and Navigation setters below use the same
				// pattern.
				ColorBlock block = colors;
				block.normalColor = value;
				colors = block;
			}
		}

		[Inspect( "IsColor" )]
		private Color HighlightedColor
		{
			get { return colors.highlightedColor; }
			set
			{
				ColorBlock block = colors;
				block.highlightedColor = value;
				colors = block;
			}
		}

		[Inspect( "IsColor" )]
		private Color PressedColor
		{
			get { return colors.pressedColor; }
			set
			{
				ColorBlock block = colors;
				block.pressedColor = value;
				colors = block;
			}
		}

		[Inspect( "IsColor" )]
		private Color DisabledColor
		{
			get { return colors.disabledColor; }
			set
			{
				ColorBlock block = colors;
				block.disabledColor = value;
				colors = block;
			}
		}

		/// <summary>
		/// The multiplier is limited to 1 through 5.
		/// </summary>
		[Inspect( "IsColor" ), RangeValue( 1f, 5f )]
		private float ColorMultiplier
		{
			get { return colors.colorMultiplier; }
			set
			{
				ColorBlock block = colors;
				block.colorMultiplier = value;
				colors = block;
			}
		}

		[Inspect( "IsColor" )]
		private float FadeDuration
		{
			get { return colors.fadeDuration; }
			set
			{
				ColorBlock block = colors;
				block.fadeDuration = value;
				colors = block;
			}
		}

		[Inspect( "IsSprite" )]
		private Sprite HighlightedSprite
		{
			get { return spriteState.highlightedSprite; }
			set
			{
				SpriteState state = spriteState;
				state.highlightedSprite = value;
				spriteState = state;
			}
		}

		[Inspect( "IsSprite" )]
		private Sprite PressedSprite
		{
			get { return spriteState.pressedSprite; }
			set
			{
				SpriteState state = spriteState;
				state.pressedSprite = value;
				spriteState = state;
			}
		}

		[Inspect( "IsSprite" )]
		private Sprite DisabledSprite
		{
			get { return spriteState.disabledSprite; }
			set
			{
				SpriteState state = spriteState;
				state.disabledSprite = value;
				spriteState = state;
			}
		}

		private bool ColorWhenDisabled { get { return colorWhenDisabled; } }

		/// <summary>
		/// The default colors are opaque white when interactable and half-transparent white when
		/// not.
		/// </summary>
		[SerializeField, Inspect( "ColorWhenDisabled" )]
		private Color initialColor = new Color( 1f, 1f, 1f, 1f );

		[SerializeField, Inspect( "ColorWhenDisabled" )]
		private Color adjustedColor = new Color( 1f, 1f, 1f, 0.5f );

		/// <summary>
		/// Every entry is recolored by Colorize, so a null entry makes it throw.
		/// </summary>
		[SerializeField, Inspect( "ColorWhenDisabled" )]
		private List<Graphic> adjustedGraphics = new List<Graphic>();

		[Inspect( "IsAnimation", -8 )]
		private string NormalTrigger
		{
			get { return animationTriggers.normalTrigger; }
			set
			{
				AnimationTriggers triggers = animationTriggers;
				triggers.normalTrigger = value;
				animationTriggers = triggers;
			}
		}

		[Inspect( "IsAnimation", -8 )]
		private string HighlightedTrigger
		{
			get { return animationTriggers.highlightedTrigger; }
			set
			{
				AnimationTriggers triggers = animationTriggers;
				triggers.highlightedTrigger = value;
				animationTriggers = triggers;
			}
		}

		[Inspect( "IsAnimation", -8 )]
		private string PressedTrigger
		{
			get { return animationTriggers.pressedTrigger; }
			set
			{
				AnimationTriggers triggers = animationTriggers;
				triggers.pressedTrigger = value;
				animationTriggers = triggers;
			}
		}

		[Inspect( "IsAnimation", -8 )]
		private string DisabledTrigger
		{
			get { return animationTriggers.disabledTrigger; }
			set
			{
				AnimationTriggers triggers = animationTriggers;
				triggers.disabledTrigger = value;
				animationTriggers = triggers;
			}
		}

		[Inspect]
		private UnityEngine.UI.Navigation.Mode Navigation
		{
			get { return navigation.mode; }
			set
			{
				UnityEngine.UI.Navigation nav = navigation;
				nav.mode = value;
				navigation = nav;
			}
		}

		/// <summary>
		/// The selectOn targets are only consulted by Unity's navigation when the mode is Explicit,
		/// which is why they share the IsExplicit condition.
		/// </summary>
		[Inspect( "IsExplicit" )]
		private Selectable SelectOnUp
		{
			get { return navigation.selectOnUp; }
			set
			{
				UnityEngine.UI.Navigation nav = navigation;
				nav.selectOnUp = value;
				navigation = nav;
			}
		}

		[Inspect( "IsExplicit" )]
		private Selectable SelectOnDown
		{
			get { return navigation.selectOnDown; }
			set
			{
				UnityEngine.UI.Navigation nav = navigation;
				nav.selectOnDown = value;
				navigation = nav;
			}
		}

		[Inspect( "IsExplicit" )]
		private Selectable SelectOnLeft
		{
			get { return navigation.selectOnLeft; }
			set
			{
				UnityEngine.UI.Navigation nav = navigation;
				nav.selectOnLeft = value;
				navigation = nav;
			}
		}

		[Inspect( "IsExplicit" )]
		private Selectable SelectOnRight
		{
			get { return navigation.selectOnRight; }
			set
			{
				UnityEngine.UI.Navigation nav = navigation;
				nav.selectOnRight = value;
				navigation = nav;
			}
		}

		/// <summary>
		/// Exposes the base onClick event, so assigning a new event replaces all existing
		/// listeners.
		/// </summary>
		[Inspect( 10 )]
		private ButtonClickedEvent m_OnClick
		{
			get { return onClick; }
			set { onClick = value; }
		}
		#endregion//Inspector
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using Cameraman;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Shows views on their layers, each from the prefab Resources/Views/NAME named after the view's
	/// class, and reports every step through the static events: OnLoadingView and OnViewLoaded
	/// once the instance exists, OnShowedView when its intro has played, OnClosedView once it is
	/// gone. Showing a Main view closes the Main view before it.
	/// </summary>
	public class UIManager : Manager<UIManager>
	{
		private const string VIEW_PATH = "Views/";

		public static event Action<IView, IViewInfo> OnLoadingView;
		public static event Action<IView> OnViewLoaded;
		public static event Action<IView, IViewInfo> OnShowedView;
		public static event Action<IView, IViewInfo> OnClosedView;

		[SerializeField]
		private Canvas canvas;

		[SerializeField]
		private CameraBehaviour uiCamera;

		private Dictionary<ViewLayers, Transform> layerRoots = new Dictionary<ViewLayers, Transform>();

		/// <summary>
		/// Open views, oldest first; a closing view stays until its outro ends.
		/// </summary>
		private List<OpenView> views = new List<OpenView>();

		private int loadingViews;

		private class OpenView
		{
			public View view;
			public ViewLayers layer;
			public IViewInfo info;
			public bool animating;
			public bool closing;
		}

		public static Canvas Canvas
		{
			get { return Instance.canvas; }
		}

		/// <summary>
		/// The camera that renders the UI.
		/// </summary>
		public static CameraBehaviour CameraBehaviour
		{
			get { return Instance.uiCamera; }
		}

		public static bool PromptOnScreen
		{
			get { return Instance.views.Exists(v => v.layer == ViewLayers.Prompt); }
		}

		/// <summary>
		/// True while a view loads or plays its intro or outro.
		/// </summary>
		public static bool Transitioning
		{
			get { return Instance.loadingViews > 0 || Instance.views.Exists(v => v.animating); }
		}

		private void Awake()
		{
			// Created in the order of the enum, so later layers draw over earlier ones.
			foreach (ViewLayers layer in Enum.GetValues(typeof(ViewLayers)))
			{
				Transform root = new GameObject(layer.ToString()).transform;
				root.SetParent(canvas.transform, false);
				layerRoots[layer] = root;
			}
		}

		public static void ShowView<T>(ViewLayers layer, IViewInfo info = null) where T : View
		{
			ShowView(typeof(T), layer, info);
		}

		public static void ShowView(Type viewType, ViewLayers layer = ViewLayers.Main, IViewInfo info = null)
		{
			Instance.StartCoroutine(Instance.LoadView(viewType, layer, info));
		}

		/// <summary>
		/// The prefab loads over a frame, so callers subscribe to the events right after ShowView.
		/// </summary>
		private IEnumerator LoadView(Type viewType, ViewLayers layer, IViewInfo info)
		{
			loadingViews++;
			yield return null;
			loadingViews--;

			GameObject instance = Instantiate(Resources.Load<GameObject>(VIEW_PATH + viewType.Name));
			instance.transform.SetParent(layerRoots[layer], false);
			View view = (View)instance.GetComponent(viewType);

			if (layer == ViewLayers.Main)
			{
				CloseAllViewOfLayer(ViewLayers.Main);
			}

			OpenView open = new OpenView { view = view, layer = layer, info = info, animating = true };
			views.Add(open);
			view.Init(info);

			if (OnLoadingView != null)
			{
				OnLoadingView(view, info);
			}
			if (OnViewLoaded != null)
			{
				OnViewLoaded(view);
			}

			// The intro starts once the view has run its Start, unless it was closed before.
			yield return null;
			if (views.Contains(open) && !open.closing)
			{
				view.PlayIntro();
			}
		}

		private OpenView Find(View view)
		{
			return views.Find(v => v.view == view);
		}

		internal static void ViewShowed(View view)
		{
			OpenView open = Instance.Find(view);
			if (open == null || open.closing)
			{
				return;
			}

			open.animating = false;
			if (OnShowedView != null)
			{
				OnShowedView(view, open.info);
			}
		}

		/// <summary>
		/// Plays the view's outro, then removes it.
		/// </summary>
		public static void CloseView(View view)
		{
			OpenView open = Instance.Find(view);
			if (open == null || open.closing)
			{
				return;
			}

			open.closing = true;
			open.animating = true;
			view.PlayOutro();
		}

		internal static void ViewClosed(View view)
		{
			OpenView open = Instance.Find(view);
			if (open != null && open.closing)
			{
				Instance.Remove(open);
			}
		}

		/// <summary>
		/// Removes the view at once, without its outro.
		/// </summary>
		public static void ForceClose(View view)
		{
			OpenView open = Instance.Find(view);
			if (open != null)
			{
				Instance.Remove(open);
			}
		}

		private void Remove(OpenView open)
		{
			views.Remove(open);
			Destroy(open.view.gameObject);

			if (OnClosedView != null)
			{
				OnClosedView(open.view, open.info);
			}
		}

		public static void CloseAllViewOfLayer(ViewLayers layer)
		{
			foreach (OpenView open in Instance.views.ToArray())
			{
				if (open.layer == layer)
				{
					CloseView(open.view);
				}
			}
		}

		public static void CloseAllViewOfType<T>() where T : View
		{
			foreach (OpenView open in Instance.views.ToArray())
			{
				if (open.view is T)
				{
					CloseView(open.view);
				}
			}
		}

		/// <summary>
		/// The latest open view of that type, or null.
		/// </summary>
		public static T GetInstance<T>() where T : View
		{
			return GetInstance(typeof(T)) as T;
		}

		public static View GetInstance(Type viewType)
		{
			List<OpenView> views = Instance.views;
			for (int i = views.Count - 1; i >= 0; i--)
			{
				if (viewType.IsInstanceOfType(views[i].view))
				{
					return views[i].view;
				}
			}
			return null;
		}
	}
}

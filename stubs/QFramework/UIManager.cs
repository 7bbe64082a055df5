// Stand-in for QFramework UIKit's UIManager: the UI root (canvas, one root per level, UI camera) and the open panels by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public class UIManager : MonoBehaviour
    {
        private static UIManager mInstance;

        private readonly Dictionary<string, UIPanel> mAllUI = new Dictionary<string, UIPanel>();
        private readonly Dictionary<UILevel, RectTransform> mLevelRoots = new Dictionary<UILevel, RectTransform>();
        private Vector2 mResolution = new Vector2(750, 1334);
        private Canvas mRootCanvas;
        private Camera mUICamera;

        static UIManager()
        {
            Engine.Resetting += () => mInstance = null;
        }

        public static UIManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = Create();
                }
                return mInstance;
            }
        }

        // The root sits at the world origin, scaled 0.01, so one UI unit is 0.01 world units.
        private static UIManager Create()
        {
            GameObject root = new GameObject("UIRoot", typeof(RectTransform));
            root.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            Canvas canvas = root.AddComponent<Canvas>();
            UIManager manager = root.AddComponent<UIManager>();
            manager.mRootCanvas = canvas;

            foreach (UILevel level in Enum.GetValues(typeof(UILevel)))
            {
                GameObject levelRoot = new GameObject(level.ToString(), typeof(RectTransform));
                levelRoot.transform.SetParent(root.transform, false);
                manager.mLevelRoots[level] = levelRoot.GetComponent<RectTransform>();
            }

            GameObject cameraObject = new GameObject("UICamera");
            cameraObject.transform.position = new Vector3(0, 0, -10);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 6.67f;
            manager.mUICamera = camera;

            manager.ApplyResolution();
            return manager;
        }

        public Canvas RootCanvas
        {
            get { return mRootCanvas; }
        }

        public Camera UICamera
        {
            get { return mUICamera; }
        }

        public void SetResolution(int width, int height)
        {
            mResolution = new Vector2(width, height);
            ApplyResolution();
        }

        public Vector2 GetResolution()
        {
            return mResolution;
        }

        private void ApplyResolution()
        {
            ((RectTransform)transform).sizeDelta = mResolution;
            foreach (RectTransform levelRoot in mLevelRoots.Values)
            {
                levelRoot.sizeDelta = mResolution;
            }
        }

        public T OpenUI<T>(UILevel canvasLevel = UILevel.Common, IUIData data = null) where T : UIPanel
        {
            return OpenUI(typeof(T).Name, canvasLevel, data) as T;
        }

        // A panel not open yet comes from the prefab of that name: Init, Open, Show; an open one gets Open and Show.
        public UIPanel OpenUI(string panelName, UILevel canvasLevel = UILevel.Common, IUIData data = null)
        {
            UIPanel panel = GetUI(panelName);
            if (panel != null)
            {
                panel.Open(data);
                panel.Show();
                return panel;
            }

            GameObject prefab = Resources.Load<GameObject>(panelName);
            if (prefab == null)
            {
                Debug.LogError("UIManager: no panel prefab named " + panelName);
                return null;
            }
            RectTransform levelRoot;
            if (!mLevelRoots.TryGetValue(canvasLevel, out levelRoot))
            {
                levelRoot = mLevelRoots[UILevel.Common];
            }
            GameObject panelObject = Instantiate(prefab, levelRoot);
            panelObject.name = panelName;
            panel = panelObject.GetComponent<UIPanel>();
            panel.PanelName = panelName;
            mAllUI[panelName] = panel;
            panel.Init(data);
            panel.Open(data);
            panel.Show();
            return panel;
        }

        public T GetUI<T>() where T : UIPanel
        {
            return GetUI(typeof(T).Name) as T;
        }

        internal UIPanel GetUI(string panelName)
        {
            UIPanel panel;
            if (!mAllUI.TryGetValue(panelName, out panel))
            {
                return null;
            }
            if (panel == null)
            {
                // Destroyed some other way than by closing it.
                mAllUI.Remove(panelName);
                return null;
            }
            return panel;
        }

        public void HideUI<T>() where T : UIPanel
        {
            HideUI(typeof(T).Name);
        }

        public void HideUI(string panelName)
        {
            UIPanel panel = GetUI(panelName);
            if (panel != null)
            {
                panel.Hide();
            }
        }

        public void CloseUI<T>() where T : UIPanel
        {
            CloseUI(typeof(T).Name);
        }

        public void CloseUI(string panelName)
        {
            UIPanel panel = GetUI(panelName);
            if (panel != null)
            {
                CloseUI(panel);
            }
        }

        internal void CloseUI(UIPanel panel)
        {
            if (panel.PanelName != null && GetUI(panel.PanelName) == panel)
            {
                mAllUI.Remove(panel.PanelName);
            }
            panel.Close();
        }
    }

    // Stand-in for QFramework UIKit's UIMgr: static short-cuts to UIManager.Instance.
    public static class UIMgr
    {
        public static T OpenPanel<T>(UILevel canvasLevel = UILevel.Common, IUIData uiData = null) where T : UIPanel
        {
            return UIManager.Instance.OpenUI<T>(canvasLevel, uiData);
        }

        public static UIPanel OpenPanel(string panelName, UILevel canvasLevel = UILevel.Common, IUIData uiData = null)
        {
            return UIManager.Instance.OpenUI(panelName, canvasLevel, uiData);
        }

        public static void ClosePanel(string panelName)
        {
            UIManager.Instance.CloseUI(panelName);
        }

        public static void HidePanel(string panelName)
        {
            UIManager.Instance.HideUI(panelName);
        }

        public static T GetPanel<T>() where T : UIPanel
        {
            return UIManager.Instance.GetUI<T>();
        }
    }
}

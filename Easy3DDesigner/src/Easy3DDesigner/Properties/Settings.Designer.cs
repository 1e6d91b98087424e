namespace Easy3DDesigner.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState AppWinState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["AppWinState"]));
            }
            set {
                this["AppWinState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1168, 990")]
        public global::System.Drawing.Size AppWinSize {
            get {
                return ((global::System.Drawing.Size)(this["AppWinSize"]));
            }
            set {
                this["AppWinSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10, 10")]
        public global::System.Drawing.Point AppWinPos {
            get {
                return ((global::System.Drawing.Point)(this["AppWinPos"]));
            }
            set {
                this["AppWinPos"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<XtraSerializer version=""1.0"" application=""DockManager"">
  <property name=""#LayoutVersion"" />
  <property name=""DockingOptions"" isnull=""true"" iskey=""true"">
    <property name=""ShowAutoHideButton"">true</property>
    <property name=""ShowMaximizeButton"">true</property>
    <property name=""FloatOnDblClick"">true</property>
    <property name=""ShowCloseButton"">true</property>
    <property name=""ShowCaptionImage"">false</property>
    <property name=""HideImmediatelyOnAutoHide"">false</property>
    <property name=""CursorFloatCanceled"" isnull=""true"" />
    <property name=""ShowCaptionOnMouseHover"">false</property>
    <property name=""CloseActiveTabOnly"">true</property>
  </property>
  <property name=""AutoHiddenPanelCaptionShowMode"">ShowForAllPanels</property>
  <property name=""Panels"" iskey=""true"" value=""6"">
    <property name=""Item1"" isnull=""true"" iskey=""true"">
      <property name=""TabsPosition"">Bottom</property>
      <property name=""Tabbed"">false</property>
      <property name=""TabsScroll"">false</property>
      <property name=""Visibility"">Visible</property>
      <property name=""ImageIndex"">-1</property>
      <property name=""DockVertical"">Default</property>
      <property name=""FloatVertical"">false</property>
      <property name=""FloatLocation"">@1,X=0@1,Y=0</property>
      <property name=""XtraZIndex"">4</property>
      <property name=""Dock"">Left</property>
      <property name=""TabText"" />
      <property name=""XtraID"">0</property>
      <property name=""ID"">1a1e65ac-3183-4820-98b9-4f4d78d5fef1</property>
      <property name=""XtraActiveChildID"">-1</property>
      <property name=""OriginalSize"">@3,Width=572@3,Height=285</property>
      <property name=""XtraBounds"">@1,X=0@3,Y=147@3,Width=572@3,Height=797</property>
      <property name=""Options"" isnull=""true"" iskey=""true"">
        <property name=""ShowMaximizeButton"">true</property>
        <property name=""AllowDockFill"">true</property>
        <property name=""ShowAutoHideButton"">true</property>
        <property name=""FloatOnDblClick"">true</property>
        <property name=""ShowCloseButton"">true</property>
        <property name=""AllowDockLeft"">true</property>
        <property name=""AllowFloating"">true</property>
        <property name=""AllowDockRight"">true</property>
        <property name=""AllowDockBottom"">true</property>
        <property name=""AllowDockTop"">true</property>
      </property>
      <property name=""Text"">panelContainer1</property>
      <property name=""XtraParentID"">-1</property>
      <property name=""XtraAutoHideContainerDock"">Float</property>
      <property name=""XtraSavedParentID"">-1</property>
      <property name=""FloatSize"">@3,Width=306@3,Height=284</property>
      <property name=""Count"">2</property>
      <property name=""SavedDock"">Float</property>
      <property name=""SavedTabbed"">false</property>
      <property name=""SavedMdiDocument"">false</property>
      <property name=""SavedIndex"">-1</property>
      <property name=""Hint"" />
    </property>
    <property name=""Item2"" isnull=""true"" iskey=""true"">
      <property name=""TabsPosition"">Bottom</property>
      <property name=""Tabbed"">false</property>
      <property name=""TabsScroll"">false</property>
      <property name=""Visibility"">Visible</property>
      <property name=""ImageIndex"">-1</property>
      <property name=""DockVertical"">Default</property>
      <property name=""FloatVertical"">false</property>
      <property name=""FloatLocation"">@1,X=0@1,Y=0</property>
      <property name=""XtraZIndex"">3</property>
      <property name=""Dock"">Top</property>
      <property name=""TabText"" />
      <property name=""XtraID"">1</property>
      <property name=""ID"">f015e969-8ee0-4550-bffe-e0044f755fb1</property>
      <property name=""XtraActiveChildID"">-1</property>
      <property name=""OriginalSize"">@3,Width=351@3,Height=466</property>
      <property name=""XtraBounds"">@3,X=572@3,Y=147@3,Width=586@3,Height=466</property>
      <property name=""Options"" isnull=""true"" iskey=""true"">
        <property name=""ShowMaximizeButton"">true</property>
        <property name=""AllowDockFill"">true</property>
        <property name=""ShowAutoHideButton"">true</property>
        <property name=""FloatOnDblClick"">true</property>
        <property name=""ShowCloseButton"">true</property>
        <property name=""AllowDockLeft"">true</property>
        <property name=""AllowFloating"">true</property>
        <property name=""AllowDockRight"">true</property>
        <property name=""AllowDockBottom"">true</property>
        <property name=""AllowDockTop"">true</property>
      </property>
      <property name=""Text"">Perspective view</property>
      <property name=""XtraParentID"">-1</property>
      <property name=""XtraAutoHideContainerDock"">Float</property>
      <property name=""XtraSavedParentID"">-1</property>
      <property name=""FloatSize"">@3,Width=654@3,Height=734</property>
      <property name=""Count"">0</property>
      <property name=""SavedDock"">Float</property>
      <property name=""SavedTabbed"">false</property>
      <property name=""SavedMdiDocument"">false</property>
      <property name=""SavedIndex"">-1</property>
      <property name=""Hint"" />
    </property>
    <property name=""Item3"" isnull=""true"" iskey=""true"">
      <property name=""TabsPosition"">Bottom</property>
      <property name=""Tabbed"">false</property>
      <property name=""TabsScroll"">false</property>
      <property name=""Visibility"">Visible</property>
      <property name=""ImageIndex"">-1</property>
      <property name=""DockVertical"">Default</property>
      <property name=""FloatVertical"">false</property>
      <property name=""FloatLocation"">@1,X=0@1,Y=0</property>
      <property name=""XtraZIndex"">2</property>
      <property name=""Dock"">Right</property>
      <property name=""TabText"" />
      <property name=""XtraID"">2</property>
      <property name=""ID"">3631a0f1-a486-413b-b4e4-aa7f6e097f1c</property>
      <property name=""XtraActiveChildID"">-1</property>
      <property name=""OriginalSize"">@3,Width=202@3,Height=200</property>
      <property name=""XtraBounds"">@3,X=956@3,Y=613@3,Width=202@3,Height=331</property>
      <property name=""Options"" isnull=""true"" iskey=""true"">
        <property name=""ShowMaximizeButton"">true</property>
        <property name=""AllowDockFill"">true</property>
        <property name=""ShowAutoHideButton"">true</property>
        <property name=""FloatOnDblClick"">true</property>
        <property name=""ShowCloseButton"">true</property>
        <property name=""AllowDockLeft"">true</property>
        <property name=""AllowFloating"">true</property>
        <property name=""AllowDockRight"">true</property>
        <property name=""AllowDockBottom"">true</property>
        <property name=""AllowDockTop"">true</property>
      </property>
      <property name=""Text"">Output</property>
      <property name=""XtraParentID"">-1</property>
      <property name=""XtraAutoHideContainerDock"">Float</property>
      <property name=""XtraSavedParentID"">-1</property>
      <property name=""FloatSize"">@3,Width=200@3,Height=196</property>
      <property name=""Count"">0</property>
      <property name=""SavedDock"">Float</property>
      <property name=""SavedTabbed"">false</property>
      <property name=""SavedMdiDocument"">false</property>
      <property name=""SavedIndex"">-1</property>
      <property name=""Hint"" />
    </property>
    <property name=""Item4"" isnull=""true"" iskey=""true"">
      <property name=""TabsPosition"">Bottom</property>
      <property name=""Tabbed"">false</property>
      <property name=""TabsScroll"">false</property>
      <property name=""Visibility"">Visible</property>
      <property name=""ImageIndex"">-1</property>
      <property name=""DockVertical"">Default</property>
      <property name=""FloatVertical"">false</property>
      <property name=""FloatLocation"">@1,X=0@1,Y=0</property>
      <property name=""XtraZIndex"">1</property>
      <property name=""Dock"">Right</property>
      <property name=""TabText"" />
      <property name=""XtraID"">3</property>
      <property name=""ID"">84dbb0e3-ea70-4efb-9499-7a5b8b001865</property>
      <property name=""XtraActiveChildID"">-1</property>
      <property name=""OriginalSize"">@3,Width=383@3,Height=200</property>
      <property name=""XtraBounds"">@3,X=573@3,Y=613@3,Width=383@3,Height=331</property>
      <property name=""Options"" isnull=""true"" iskey=""true"">
        <property name=""ShowMaximizeButton"">true</property>
        <property name=""AllowDockFill"">true</property>
        <property name=""ShowAutoHideButton"">true</property>
        <property name=""FloatOnDblClick"">true</property>
        <property name=""ShowCloseButton"">true</property>
        <property name=""AllowDockLeft"">true</property>
        <property name=""AllowFloating"">true</property>
        <property name=""AllowDockRight"">true</property>
        <property name=""AllowDockBottom"">true</property>
        <property name=""AllowDockTop"">true</property>
      </property>
      <property name=""Text"">Unwrap</property>
      <property name=""XtraParentID"">-1</property>
      <property name=""XtraAutoHideContainerDock"">Float</property>
      <property name=""XtraSavedParentID"">-1</property>
      <property name=""FloatSize"">@3,Width=611@3,Height=734</property>
      <property name=""Count"">0</property>
      <property name=""SavedDock"">Float</property>
      <property name=""SavedTabbed"">false</property>
      <property name=""SavedMdiDocument"">false</property>
      <property name=""SavedIndex"">-1</property>
      <property name=""Hint"" />
    </property>
    <property name=""Item5"" isnull=""true"" iskey=""true"">
      <property name=""TabsPosition"">Bottom</property>
      <property name=""Tabbed"">false</property>
      <property name=""TabsScroll"">false</property>
      <property name=""Visibility"">Visible</property>
      <property name=""ImageIndex"">-1</property>
      <property name=""DockVertical"">Default</property>
      <property name=""FloatVertical"">false</property>
      <property name=""FloatLocation"">@1,X=0@1,Y=0</property>
      <property name=""XtraZIndex"">0</property>
      <property name=""Dock"">Fill</property>
      <property name=""TabText"" />
      <property name=""XtraID"">4</property>
      <property name=""ID"">019c4cb8-a072-4e3a-9870-4e3d4ac68dbc</property>
      <property name=""XtraActiveChildID"">-1</property>
      <property name=""OriginalSize"">@3,Width=572@3,Height=466</property>
      <property name=""XtraBounds"">@1,X=0@1,Y=0@3,Width=572@3,Height=382</property>
      <property name=""Options"" isnull=""true"" iskey=""true"">
        <property name=""ShowMaximizeButton"">true</property>
        <property name=""AllowDockFill"">true</property>
        <property name=""ShowAutoHideButton"">true</property>
        <property name=""FloatOnDblClick"">true</property>
        <property name=""ShowCloseButton"">true</property>
        <property name=""AllowDockLeft"">true</property>
        <property name=""AllowFloating"">true</property>
        <property name=""AllowDockRight"">true</property>
        <property name=""AllowDockBottom"">true</property>
        <property name=""AllowDockTop"">true</property>
      </property>
      <property name=""Text"">Top profile</property>
      <property name=""XtraParentID"">0</property>
      <property name=""XtraAutoHideContainerDock"">Float</property>
      <property name=""XtraSavedParentID"">-1</property>
      <property name=""FloatSize"">@3,Width=306@3,Height=284</property>
      <property name=""Count"">0</property>
      <property name=""SavedDock"">Float</property>
      <property name=""SavedTabbed"">false</property>
      <property name=""SavedMdiDocument"">false</property>
      <property name=""SavedIndex"">-1</property>
      <property name=""Hint"" />
    </property>
    <property name=""Item6"" isnull=""true"" iskey=""true"">
      <property name=""TabsPosition"">Bottom</property>
      <property name=""Tabbed"">false</property>
      <property name=""TabsScroll"">false</property>
      <property name=""Visibility"">Visible</property>
      <property name=""ImageIndex"">-1</property>
      <property name=""DockVertical"">Default</property>
      <property name=""FloatVertical"">false</property>
      <property name=""FloatLocation"">@1,X=0@1,Y=0</property>
      <property name=""XtraZIndex"">1</property>
      <property name=""Dock"">Fill</property>
      <property name=""TabText"" />
      <property name=""XtraID"">5</property>
      <property name=""ID"">16c57fe7-be20-4ef4-8c67-ceff154b8962</property>
      <property name=""XtraActiveChildID"">-1</property>
      <property name=""OriginalSize"">@3,Width=572@3,Height=330</property>
      <property name=""XtraBounds"">@1,X=0@3,Y=382@3,Width=572@3,Height=415</property>
      <property name=""Options"" isnull=""true"" iskey=""true"">
        <property name=""ShowMaximizeButton"">true</property>
        <property name=""AllowDockFill"">true</property>
        <property name=""ShowAutoHideButton"">true</property>
        <property name=""FloatOnDblClick"">true</property>
        <property name=""ShowCloseButton"">true</property>
        <property name=""AllowDockLeft"">true</property>
        <property name=""AllowFloating"">true</property>
        <property name=""AllowDockRight"">true</property>
        <property name=""AllowDockBottom"">true</property>
        <property name=""AllowDockTop"">true</property>
      </property>
      <property name=""Text"">Bottom profile</property>
      <property name=""XtraParentID"">0</property>
      <property name=""XtraAutoHideContainerDock"">Float</property>
      <property name=""XtraSavedParentID"">-1</property>
      <property name=""FloatSize"">@3,Width=308@3,Height=285</property>
      <property name=""Count"">0</property>
      <property name=""SavedDock"">Float</property>
      <property name=""SavedTabbed"">false</property>
      <property name=""SavedMdiDocument"">false</property>
      <property name=""SavedIndex"">-1</property>
      <property name=""Hint"" />
    </property>
  </property>
  <property name=""ActivePanelID"">3</property>
  <property name=""TopZIndexControls"" iskey=""true"" value=""5"">
    <property name=""Item1"">DevExpress.XtraBars.BarDockControl</property>
    <property name=""Item2"">DevExpress.XtraBars.StandaloneBarDockControl</property>
    <property name=""Item3"">System.Windows.Forms.StatusBar</property>
    <property name=""Item4"">DevExpress.XtraBars.Ribbon.RibbonStatusBar</property>
    <property name=""Item5"">DevExpress.XtraBars.Ribbon.RibbonControl</property>
  </property>
  <property name=""AutoHideContainers"" iskey=""true"" value=""0"" />
</XtraSerializer>
")]
        public string PanelLayout {
            get {
                return ((string)(this["PanelLayout"]));
            }
            set {
                this["PanelLayout"] = value;
            }
        }
    }
}

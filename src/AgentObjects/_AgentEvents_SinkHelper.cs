/*
 * Receives Agent event calls through the _AgentEvents interface and hands each one to a delegate
 * stored in a matching public field. Code in the same assembly creates the helper with every
 * delegate unset and then assigns the fields it needs. Each interface method checks only its own
 * field and, if it is set, invokes it with the arguments unchanged. An event whose field is null
 * is dropped without error. The int field m_dwCookie is kept alongside the delegates but is not
 * read by any method of this class.
 */
namespace AgentObjects {
    using System.Runtime.InteropServices;
    
    
    // Summary:
    //     Event Raised for the Agent
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _AgentEvents_SinkHelper : _AgentEvents {
        
        /// <summary>
        /// Each field serves exactly one interface method, and null means no handler. Assigning a
        /// combined delegate runs every subscriber in invocation order. An exception thrown by any
        /// subscriber propagates back to whoever called the interface method.
        /// </summary>
        public _AgentEvents_ActiveClientChangeEventHandler m_ActiveClientChangeDelegate;
        public _AgentEvents_AgentPropertyChangeEventHandler m_AgentPropertyChangeDelegate;
        public _AgentEvents_DefaultCharacterChangeEventHandler m_DefaultCharacterChangeDelegate;
        public _AgentEvents_ListenCompleteEventHandler m_ListenCompleteDelegate;
        public _AgentEvents_ListenStartEventHandler m_ListenStartDelegate;
        public _AgentEvents_HelpCompleteEventHandler m_HelpCompleteDelegate;
        public _AgentEvents_BalloonHideEventHandler m_BalloonHideDelegate;
        public _AgentEvents_BalloonShowEventHandler m_BalloonShowDelegate;
        public _AgentEvents_SizeEventHandler m_SizeDelegate;
        public _AgentEvents_MoveEventHandler m_MoveDelegate;
        public _AgentEvents_IdleCompleteEventHandler m_IdleCompleteDelegate;
        public _AgentEvents_IdleStartEventHandler m_IdleStartDelegate;
        public _AgentEvents_CommandEventHandler m_CommandDelegate;
        public _AgentEvents_BookmarkEventHandler m_BookmarkDelegate;
        public _AgentEvents_ShutdownEventHandler m_ShutdownDelegate;
        public _AgentEvents_RestartEventHandler m_RestartDelegate;
        public _AgentEvents_RequestCompleteEventHandler m_RequestCompleteDelegate;
        public _AgentEvents_RequestStartEventHandler m_RequestStartDelegate;
        public _AgentEvents_HideEventHandler m_HideDelegate;
        public _AgentEvents_ShowEventHandler m_ShowDelegate;
        public _AgentEvents_DragCompleteEventHandler m_DragCompleteDelegate;
        public _AgentEvents_DragStartEventHandler m_DragStartDelegate;
        public _AgentEvents_DblClickEventHandler m_DblClickDelegate;
        public _AgentEvents_ClickEventHandler m_ClickDelegate;
        public _AgentEvents_DeactivateInputEventHandler m_DeactivateInputDelegate;
        public _AgentEvents_ActivateInputEventHandler m_ActivateInputDelegate;
        /// <summary>
        /// Starts at 0 in the constructor. Nothing in this class reads or changes it, so its value
        /// is whatever outside code writes here.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Forwards the string and the bool in their original order. With no handler assigned, the
        /// call simply returns.
        /// </summary>
        public void ActiveClientChange(string param0, bool param1) {
            if ((this.m_ActiveClientChangeDelegate != null)) {
                this.m_ActiveClientChangeDelegate(param0, param1);
            }
        }

        /// <summary>
        /// Carries no arguments, so the handler learns only that the event happened.
        /// </summary>
        public void AgentPropertyChange() {
            if ((this.m_AgentPropertyChangeDelegate != null)) {
                this.m_AgentPropertyChangeDelegate();
            }
        }
        
        public void DefaultCharacterChange(string param0) {
            if ((this.m_DefaultCharacterChangeDelegate != null)) {
                this.m_DefaultCharacterChangeDelegate(param0);
            }
        }
        
        /// <summary>
        /// Forwards the string and short as given. No range check is applied, so any short from
        /// -32768 to 32767 reaches the handler.
        /// </summary>
        public void ListenComplete(string param0, short param1) {
            if ((this.m_ListenCompleteDelegate != null)) {
                this.m_ListenCompleteDelegate(param0, param1);
            }
        }
        
        public void ListenStart(string param0) {
            if ((this.m_ListenStartDelegate != null)) {
                this.m_ListenStartDelegate(param0);
            }
        }

        /// <summary>
        /// Passes three values in the same order they arrive: two strings, then a short.
        /// </summary>
        public void HelpComplete(string param0, string param1, short param2) {
            if ((this.m_HelpCompleteDelegate != null)) {
                this.m_HelpCompleteDelegate(param0, param1, param2);
            }
        }
        
        public void BalloonHide(string param0) {
            if ((this.m_BalloonHideDelegate != null)) {
                this.m_BalloonHideDelegate(param0);
            }
        }
        
        public void BalloonShow(string param0) {
            if ((this.m_BalloonShowDelegate != null)) {
                this.m_BalloonShowDelegate(param0);
            }
        }
        
        /// <summary>
        /// Forwards the string followed by two shorts untouched. For example, a call Size("x", 100,
        /// 50) reaches the handler as ("x", 100, 50).
        /// </summary>
        public void Size(string param0, short param1, short param2) {
            if ((this.m_SizeDelegate != null)) {
                this.m_SizeDelegate(param0, param1, param2);
            }
        }
        
        /// <summary>
        /// Passes the string and three shorts straight through. Nothing is scaled or clamped, so
        /// negative shorts arrive as they were sent.
        /// </summary>
        public void Move(string param0, short param1, short param2, short param3) {
            if ((this.m_MoveDelegate != null)) {
                this.m_MoveDelegate(param0, param1, param2, param3);
            }
        }
        
        public void IdleComplete(string param0) {
            if ((this.m_IdleCompleteDelegate != null)) {
                this.m_IdleCompleteDelegate(param0);
            }
        }
        
        public void IdleStart(string param0) {
            if ((this.m_IdleStartDelegate != null)) {
                this.m_IdleStartDelegate(param0);
            }
        }
        
        /// <summary>
        /// The argument arrives as a plain object and is forwarded without a cast. Any type check
        /// therefore falls to the handler.
        /// </summary>
        public void Command(object param0) {
            if ((this.m_CommandDelegate != null)) {
                this.m_CommandDelegate(param0);
            }
        }

        /// <summary>
        /// Forwards the int exactly as received.
        /// </summary>
        public void Bookmark(int param0) {
            if ((this.m_BookmarkDelegate != null)) {
                this.m_BookmarkDelegate(param0);
            }
        }
        
        /// <summary>
        /// Like Restart and AgentPropertyChange, this is one of the three parameterless events
        /// handled here.
        /// </summary>
        public void Shutdown() {
            if ((this.m_ShutdownDelegate != null)) {
                this.m_ShutdownDelegate();
            }
        }
        
        public void Restart() {
            if ((this.m_RestartDelegate != null)) {
                this.m_RestartDelegate();
            }
        }
        
        /// <summary>
        /// Passes the object through uncast. RequestStart below does the same.
        /// </summary>
        public void RequestComplete(object param0) {
            if ((this.m_RequestCompleteDelegate != null)) {
                this.m_RequestCompleteDelegate(param0);
            }
        }
        
        public void RequestStart(object param0) {
            if ((this.m_RequestStartDelegate != null)) {
                this.m_RequestStartDelegate(param0);
            }
        }
        
        public void Hide(string param0, short param1) {
            if ((this.m_HideDelegate != null)) {
                this.m_HideDelegate(param0, param1);
            }
        }
        
        public void Show(string param0, short param1) {
            if ((this.m_ShowDelegate != null)) {
                this.m_ShowDelegate(param0, param1);
            }
        }

        /// <summary>
        /// Shares its five-argument shape (a string and four shorts) with DragStart, DblClick and
        /// Click. Each of these forwards the arguments in the order received.
        /// </summary>
        public void DragComplete(string param0, short param1, short param2, short param3, short param4) {
            if ((this.m_DragCompleteDelegate != null)) {
                this.m_DragCompleteDelegate(param0, param1, param2, param3, param4);
            }
        }

        public void DragStart(string param0, short param1, short param2, short param3, short param4) {
            if ((this.m_DragStartDelegate != null)) {
                this.m_DragStartDelegate(param0, param1, param2, param3, param4);
            }
        }
        
        public void DblClick(string param0, short param1, short param2, short param3, short param4) {
            if ((this.m_DblClickDelegate != null)) {
                this.m_DblClickDelegate(param0, param1, param2, param3, param4);
            }
        }
        
        /// <summary>
        /// Forwards all five arguments in order. For example, Click("a", 1, 0, 10, 20) reaches the
        /// handler as ("a", 1, 0, 10, 20).
        /// </summary>
        public void Click(string param0, short param1, short param2, short param3, short param4) {
            if ((this.m_ClickDelegate != null)) {
                this.m_ClickDelegate(param0, param1, param2, param3, param4);
            }
        }
        
        public void DeactivateInput(string param0) {
            if ((this.m_DeactivateInputDelegate != null)) {
                this.m_DeactivateInputDelegate(param0);
            }
        }
        
        /// <summary>
        /// As with every method above, a null field makes this a no-op, not an error.
        /// </summary>
        public void ActivateInput(string param0) {
            if ((this.m_ActivateInputDelegate != null)) {
                this.m_ActivateInputDelegate(param0);
            }
        }
        
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the helper.
        /// Outside code can still set the public fields on an instance it receives.
        /// </summary>
        internal _AgentEvents_SinkHelper() {
            // Every field is assigned its default value explicitly, so a new helper forwards no
            // events until a delegate is stored.
            m_dwCookie = 0;
            m_ActiveClientChangeDelegate = null;
            m_AgentPropertyChangeDelegate = null;
            m_DefaultCharacterChangeDelegate = null;
            m_ListenCompleteDelegate = null;
            m_ListenStartDelegate = null;
            m_HelpCompleteDelegate = null;
            m_BalloonHideDelegate = null;
            m_BalloonShowDelegate = null;
            m_SizeDelegate = null;
            m_MoveDelegate = null;
            m_IdleCompleteDelegate = null;
            m_IdleStartDelegate = null;
            m_CommandDelegate = null;
            m_BookmarkDelegate = null;
            m_ShutdownDelegate = null;
            m_RestartDelegate = null;
            m_RequestCompleteDelegate = null;
            m_RequestStartDelegate = null;
            m_HideDelegate = null;
            m_ShowDelegate = null;
            m_DragCompleteDelegate = null;
            m_DragStartDelegate = null;
            m_DblClickDelegate = null;
            m_ClickDelegate = null;
            m_DeactivateInputDelegate = null;
            m_ActivateInputDelegate = null;
        }
    }
}

/*
 * Generic handler delegate taking a sender and two type-parameter values.
 */
namespace LorlaRa.Client.Interfaces;

public delegate void EventHandler<EditorItemStates, OrderResourceSize>(object sender, EditorItemStates editorState, OrderResourceSize orderResourceSize);

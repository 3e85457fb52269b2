// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class ConfirmationDialog : MonoBehaviour { public delegate void Callback(bool accepted); public static ConfirmationDialog GetInstance() { return null; } public void Show(string m, string a, string c, Callback cb) {} public void AcceptClicked() {} public void CancelClicked() {} }

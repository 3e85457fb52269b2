// SKELETON: compile-only placeholder, to be replaced by the real class.
using UnityEngine;
public class BoardState { public class Position {} public class BoardObjectInfo {} }

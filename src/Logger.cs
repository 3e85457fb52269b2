/*
 * Sends messages to Unity's console only in debug builds, and does nothing in release builds. Log,
 * Error and Assert forward to the user-tagged versions with NonUser.
 */
using UnityEngine;
using System;

public class Logger {
  public enum User {
    All,
    NonUser,
    Jalrano,
    Zentetix,
    MitaRio,
    None,
  }

  public static User logUser = User.NonUser;

  static bool ShouldLog( User user ) {
    return true;
  }

  public static void UserLog( User user, object args ) {
    if ( Debug.isDebugBuild && ShouldLog( user ) ) {
      Debug.Log( args );
    }
  }
  
  public static void Log( object args ) {
    UserLog( User.NonUser, args );
  }
  
  public static void UserError( User user, object args ) {
    if ( Debug.isDebugBuild && ShouldLog( user ) ) {
      Debug.LogError( args );
      // Throwing after logging halts the caller, so an error or failed assertion stops the current
      // call chain in debug builds.
      throw new Exception();
    }
  }
  
  public static void Error( object args ) {
    UserError( User.NonUser, args );
  }
  
  public static void UserAssert( User user, bool condition, object args ) {
    if ( Debug.isDebugBuild && !condition && ShouldLog( user ) ) {
      Debug.LogError( args );
      throw new Exception();
    }
  }
  
  public static void Assert( bool condition, object args ) {
    UserAssert( User.NonUser, condition, args );
  }
}

using UnityEngine;

#if UNITY_IOS
public abstract class InAppCore : InAppCoreIOS{}
#elif UNITY_TVOS
public abstract class InAppCore : InAppCoreTVOS{}
#elif UNITY_ANDROID
public abstract class InAppCore : InAppAndroid{}
#else
public abstract class InAppCore : InAppCoreEditor{}
#endif

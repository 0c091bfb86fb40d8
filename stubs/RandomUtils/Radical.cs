// Replacement for the Radical helpers (RandomUtils library): removing components, activating children and
// re-parenting that keeps the child's local position, rotation and scale.
using System;
using UnityEngine;

// the namespace ResultPopup, RevivePopup and ShopPopup import; the rest of the game calls Radical without it
namespace RandomUtils {
	public static class Hierarchy { }
}

public static class Radical {
	public static void RemoveComponent(GameObject target, Type type) {
		foreach (Component component in target.GetComponents(type))
			UnityEngine.Object.DestroyImmediate(component);
	}

	public static void ActivateChildren(Transform parent) {
		foreach (Transform child in parent)
			child.gameObject.SetActive(true);
	}

	public static void SetParent(Transform child, Transform parent) {
		Vector3 position = child.localPosition, scale = child.localScale;
		Quaternion rotation = child.localRotation;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	public static void SetParent(this GameObject child, GameObject parent) {
		SetParent(child.transform, parent.transform);
	}
}

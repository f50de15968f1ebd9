/*
 * Assembles a desk student: a rigidbody with a two-unit-tall box standing on y 0, a touch pad live
 * in normal mode, and a control that starts in Reading, can switch to Caught, and is driven by a
 * human controller.
 */
using UnityEngine;

namespace Scenes.ATP
{
	/// <summary>
	/// A student reading at a desk; a tap on it makes it noisy.
	/// </summary>
	public static class Student_01
	{
		public static Object Build()
		{
			GameObject go = new GameObject("Student_01");
			ATPStudent student = go.AddComponent<ATPStudent>();
			go.AddComponent<Rigidbody>();
			BoxCollider body = go.AddComponent<BoxCollider>();
			// A center at half the box's height keeps its base at y 0.
			body.center = new Vector3(0, 1, 0);
			body.size = new Vector3(1, 2, 1);
			TouchPad touch = go.AddComponent<TouchPad>();
			touch.mte_ActiveControlModes = new[] { InputControl.eControlMode.ke_Normal };
			ATPStudentControl control = go.AddComponent<ATPStudentControl>();
			control.ControlledObject = student;
			control.mo_StartState = go.AddComponent<ATPStudentState_Reading>();
			go.AddComponent<ATPStudentState_Caught>();
			go.AddComponent<ATPStudentController_Human>().Control = control;
			student.Control = control;
			student.Input = touch;
			student.Model = Parts.Child(go, "Model", Vector3.zero);
			student.Model.AddComponent<MeshRenderer>();
			return go;
		}
	}
}

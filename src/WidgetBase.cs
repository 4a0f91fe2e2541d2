/*
 * Empty MonoBehaviour base for widget components; it adds no fields or behaviour.
 */
using UnityEngine;

public class WidgetBase : MonoBehaviour
{

}

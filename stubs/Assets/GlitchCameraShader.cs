// Stand-in for the glitch camera effect GlitchCameraShader: src/ only finds it and toggles enabled; no image effect.
using UnityEngine;

public class GlitchCameraShader : MonoBehaviour { }

/*
 * In deferred lighting, saves the render target active before rendering and, where formats match,
 * also copies the final image into it. Source is passed to destination in every case, in the
 * editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyToScreenRT : MonoBehaviour
{
	private RenderTexture activeRT;

	private void OnPreRender()
	{
		if (camera.actualRenderingPath == RenderingPath.DeferredLighting)
			activeRT = RenderTexture.active;
		else
			activeRT = null;
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		if (camera.actualRenderingPath == RenderingPath.DeferredLighting)
		{
			if (activeRT)
			{
				if (src.format == activeRT.format)
					Graphics.Blit(src, activeRT);
				else
					Debug.LogWarning("Cant resolve texture, because of different formats!");
			}
		}

		Graphics.Blit(src, dest);
	}
}

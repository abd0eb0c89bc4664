/*
 * Fades this object's material in by driving the shader's _Alpha from 0 to 1 once
 * StartStainDiffusion is called; Update holds alpha at 0 before that and at 1 afterwards.
 */
using UnityEngine;

public class inkAnim : MonoBehaviour
{
	// アニメーションを再生するかどうかのフラグ
	bool staining = false;
	// このゲームオブジェクトのMesh Renderer
	MeshRenderer m_renderer;
	// このゲームオブジェクトのマテリアルへの参照
	Material stainedMaterial;
	// 滲みの継続時間。メインコードからの入力が無い場合もこれで動くように初期値を入れておく
	float diffusionTime = 2.0f;
	// Update内でアニメーションを何秒だけ動かしたかの記録。値が - の時はアニメーションが始まっていない時として扱っている
	float timer = -1.0f;

	// Use this for initialization
	void Start()
	{
		m_renderer = gameObject.GetComponent<MeshRenderer>();
		// Renderer.material gives an instance owned by this object, which is why OnDestroy
		// destroys it.
		stainedMaterial = m_renderer.material;
	}

	void OnDestroy()
	{
		if (stainedMaterial != null)
		{
			Destroy(stainedMaterial);
		}
	}

	// Update is called once per frame
	void Update()
	{
		//滲みがセットされた時間になっているかどうか
		if (timer > diffusionTime)
		{
			// With diffusionTime 2, alpha is 0.5 after one second; the frame after timer passes 2
			// stops the animation.
			staining = false;
			stainedMaterial.SetFloat("_Alpha", 1.0f);
		}
		else if(timer < 0.0f)
		{
			staining = false;
			stainedMaterial.SetFloat("_Alpha", 0.0f);
		}

		//メインコードからの指示で滲みアニメーションが開始ならば
		if (staining == true)
		{
			//このゲームオブジェクトの経過時間を取得
			timer += Time.deltaTime;
			//滲みのアニメーションをさせる為のシェーダの値にセット
			stainedMaterial.SetFloat("_Alpha", timer / diffusionTime);
		}
	}

	public void StartStainDiffusion(float diffusionParam)
	{
		diffusionTime = diffusionParam;
		// A zero or negative duration falls back to 1.5 seconds, and calling this again restarts
		// from alpha 0.
		if(diffusionTime <= 0.0f)
		{
			diffusionTime = 1.5f;
		}
		staining = true;
		timer = 0.0f;
	}
}

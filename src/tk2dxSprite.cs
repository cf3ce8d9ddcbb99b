/*
 * Adds three display states to a tk2d sprite and swaps the renderer's material to match. The
 * sprite keeps its own material for the normal state and builds gray and highlight materials only
 * when they are first needed. Changing spriteState reapplies the material. A cached material is
 * discarded once the current sprite's texture no longer matches its own.
 */
using tk2dRuntime;
using UnityEngine;

public class tk2dxSprite : tk2dSprite {
	public enum SpriteState{
		NORMAL,
		GRAY,
		HIGHLIGHT,
	}
	
	protected SpriteState _spriteState=SpriteState.NORMAL;
	
	public SpriteState spriteState{
		get{return _spriteState;}
		set{
			// The material is reapplied only when the state actually changes.
			if(_spriteState!=value){
				_spriteState=value;
				UpdateMaterial();
			}
		}
	}
	
	protected Material _grayMat;
	protected Material _hightLightMat;
	
	public Texture mainTexture{
		get{return collectionInst.spriteDefinitions[spriteId].materialInst.mainTexture;}
	}
	
	
	public Material grayMat{
		get{
			// The material is rebuilt when it is missing or when the sprite now draws from a
			// different texture.
			if(null==_grayMat || _grayMat.mainTexture!=mainTexture){
				_grayMat=new Material(Shader.Find("tk2dx/BlendVertexColor_Gray"));
				_grayMat.mainTexture=mainTexture;
				_grayMat.mainTextureScale=Vector2.one;
				_grayMat.mainTextureOffset=Vector2.zero;
			}
			return _grayMat;
		}
	}
	
	public Material hightLightMat{
		get{
			if(null==_hightLightMat || _hightLightMat.mainTexture!=mainTexture){
				_hightLightMat=new Material(Shader.Find("tk2dx/BlendVertexColor_HighLight"));
				_hightLightMat.mainTexture=mainTexture;
				_hightLightMat.mainTextureScale=Vector2.one;
				_hightLightMat.mainTextureOffset=Vector2.zero;
			}
			return _hightLightMat;
		}
	}
	
	#region sprite
	
	protected override void UpdateMaterial() {
		// Dropping stale caches first makes mat build fresh materials for the current texture.
		CheckMaterial();
	    if (renderer.sharedMaterial != mat) {
	        renderer.material = mat;
	    }
	}
	protected void CheckMaterial(){
		if(null!=_grayMat && _grayMat.mainTexture!=mainTexture){
			_grayMat=null;
		}
		if(null!=_hightLightMat && _hightLightMat.mainTexture!=mainTexture){
			_hightLightMat=null;
		}
	}
	

	#endregion
	
	private Material mat{
		get{
			switch(spriteState){
				case SpriteState.GRAY:
					return grayMat;
				case SpriteState.HIGHLIGHT:
					return hightLightMat;
				case SpriteState.NORMAL:
				default:
					// NORMAL, and any state not listed, use the sprite definition's own material.
					return collectionInst.spriteDefinitions[spriteId].materialInst;
			}
		}
	}
}

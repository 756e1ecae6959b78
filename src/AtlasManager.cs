/*
 * Points each reference NGUI atlas and font at a replacement matching the current texture quality.
 * Initialize stores ResManager.TextureQuality, sets the replacement of each reference named with
 * the "_REF" suffix from Loader.AtlasBundle, then unloads that bundle. It runs in Awake and again
 * on each ResManager.ResolutionChanged event, whose handler is removed in OnDestroy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AtlasManager : MonoBehaviour {
	public const string REF_SUFFIX = "_REF";
	public const string SD_SUFFIX = "_SD";
	public const string HD_SUFFIX = "_HD";
	public const string HDR_SUFFIX = "_HDR";
	public string atlasesPath = "atlases/";
	
	public UIAtlas[] referenceAtlases;
	public UIFont[] referenceFonts;
	
	private ResManager.TexQuality mLoadedTextureQuality;
	
	void Awake() {
		DontDestroyOnLoad (this);
		Initialize();
		ResManager.ResolutionChanged += HandleResManagerResolutionChanged;
	}
	// Use this for initialization
	void Start () {
		
	}
	
	public void Initialize() {
		mLoadedTextureQuality = ResManager.TextureQuality;
		
		SetReplacementAtlases();
		SetReplacementFonts();
		
		// Runs after both loops because the loads need the bundle; passing false keeps the
		// replacement objects already loaded.
		Loader.AtlasBundle.Unload(false);
		
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnDestroy() {
		ResManager.ResolutionChanged -= HandleResManagerResolutionChanged;
	}
	
	void SetReplacementAtlases() {
		foreach (UIAtlas ra in referenceAtlases) {
			string raName;
			if (ra.name.EndsWith (REF_SUFFIX)) {
				// Trim off "_REF"
				raName = ra.name.Substring(0, ra.name.LastIndexOf(REF_SUFFIX));
			}
			else {
				// A reference without the suffix is skipped and keeps its current replacement.
				continue;
			}
			// Reconstruct the name with the correct suffix
			string realName = raName + GetSuffix (mLoadedTextureQuality) + ".prefab";
			// Example: "Buttons_REF" at HDR quality loads "Buttons_HDR.prefab"; a missing asset or
			// wrong type yields null through the as cast.
			ra.replacement = Loader.AtlasBundle.Load (realName, typeof(UIAtlas)) as UIAtlas;
		}
	}
	
	void SetReplacementFonts() {
		foreach (UIFont ra in referenceFonts) {
			string raName;
			if (ra.name.EndsWith (REF_SUFFIX)) {
				// Trim off "_REF"
				raName = ra.name.Substring(0, ra.name.LastIndexOf(REF_SUFFIX));
			}
			else {
				continue;
			}
			// Reconstruct the name with the correct suffix
			string realName = raName + GetSuffix (mLoadedTextureQuality) + ".prefab";
			ra.replacement = Loader.AtlasBundle.Load (realName, typeof(UIFont)) as UIFont;
		}
	}
	
	string GetSuffix(ResManager.TexQuality _quality) {
		switch (_quality) {
		case (ResManager.TexQuality.SD):
			return SD_SUFFIX;
		case (ResManager.TexQuality.HD):
			return HD_SUFFIX;
		case (ResManager.TexQuality.HDR):
			return HDR_SUFFIX;
		default:
			// Any other quality value falls back to the HD suffix.
			return HD_SUFFIX;
		}
	}
	
	void HandleResManagerResolutionChanged (object sender, System.EventArgs e)
	{
		Initialize ();
	}
}

/*
 * Builds a decorative 3D pile of random tiles for the menu and sways this object, which the code
 * aims like a camera, around it. Awake places this object below and in front of the target and
 * aims it there. Start parses one layout string into a cell grid and spawns a random tile prefab
 * in each marked cell around the target. Update then swings the object back and forth about the
 * target in ten-second phases.
 */
using UnityEngine;
using System;

public class MenuAniProc : MonoBehaviour {
	
	private float MasterStepX=0.27f;//0.20
	private float MasterStepY=0.37f;//0.30
	private float MasterStepZ=0.2f;
	public Transform target;
	Quaternion quatAng;
	GameObject[] childCubeObj;
	/// <summary>
	/// Cell grid indexed [x,y,z]: x and y count from 1 as the layout is read, z counts from 0, and
	/// a filled cell holds the character code '#' or '@'.
	/// </summary>
	int[,,] childCubeObjLoc;
	public static string[] TabDefName=new string[]{
		"Mjbox_w1","Mjbox_w2","Mjbox_w3","Mjbox_w4","Mjbox_w5",
		"Mjbox_w6","Mjbox_w7","Mjbox_w8","Mjbox_w9",
		"Mjbox_c1","Mjbox_c2","Mjbox_c3","Mjbox_c4","Mjbox_c5",
		"Mjbox_c6","Mjbox_c7","Mjbox_c8","Mjbox_c9",
		"Mjbox_t1","Mjbox_t2","Mjbox_t3","Mjbox_t4",
		"Mjbox_t5","Mjbox_t6","Mjbox_t7","Mjbox_t8","Mjbox_t9",
		"Mjbox_ee","Mjbox_ss","Mjbox_ww","Mjbox_nn","Mjbox_cc",
		"Mjbox_ff","Mjbox_bb"
	};
	
	public class cmPos{
		public int MaxX;
		public int MaxY;
		public int MaxZ;
	};

	int DefMaxX;
	int DefMaxY;
	int DefMaxZ;
	int CardDefAmount;
	float CamRotRTime;
	float CamRotLTime;
	Vector3 TarPos;
	float DevScale,DevVScale;
	
	void Awake(){
		childCubeObj=new GameObject[500];
		childCubeObjLoc=new int[30,30,10];
		TarPos=target.transform.position;
		Vector3 ret=TarPos;
		// Offset 3.5 units down and 3.5 toward -z, so the LookAt below views the target from below
		// and in front.
		ret.z-=3.5f;
		ret.y-=3.5f;
		this.transform.position=ret;
		this.transform.LookAt(target.transform);
		TarPos=target.transform.position;
	}

	void Start () {
		CreateLevel(1);
		// Starts 45 degrees to one side; Update then turns 7 degrees per second for ten seconds
		// each way, so each phase sweeps 70 degrees.
		transform.RotateAround(TarPos, -Vector3.forward, 45);
		CamRotRTime=10.0f;
	}
		
	void CreateLevel(int val){
		CopyLevelBuffer(val);
		string objName=this.gameObject.name;
		CreateCube(0);
	}
	
	Vector3 targetPosition;
	
	void Update(){
		if(CamRotRTime>0){
			CamRotRTime-=Time.deltaTime;
			// When one timer runs out the other is armed in the same frame, so the direction flips
			// without a pause.
			if(CamRotRTime<=0){
				CamRotLTime=10.0f;	
			}
			transform.RotateAround(TarPos, Vector3.forward, Time.deltaTime*7);
		}
		if(CamRotLTime>0){
			CamRotLTime-=Time.deltaTime;
			if(CamRotLTime<=0){
				CamRotRTime=10.0f;	
			}
			transform.RotateAround(TarPos, -Vector3.forward, Time.deltaTime*7);
		}
	}
	
	/// <summary>
	/// Parses layout rel: '-' closes a row, '+' closes a layer, 'z' stops, '#' and '@' mark tiles,
	/// and any other character is an empty cell. Only the first nine z layers are cleared, and at
	/// most 1000 characters are read.
	/// </summary>
	void CopyLevelBuffer(int rel){
		int x,y,z;
		for(z=0;z<9;z++){	//z
			for(y=0;y<30;y++){	//y
				for(x=0;x<30;x++){	//x
					childCubeObjLoc[x,y,z]=0;	
				}
			}
		}
		int getc;
		int sval;
		int getMaxX,getMaxY,getMaxZ;
		int getMaxX_tmp,getMaxY_tmp,getMaxZ_tmp;
		getMaxX=0;
		getMaxY=0;
		getMaxZ=0;
		getMaxX_tmp=1;
		getMaxY_tmp=1;
		getMaxZ_tmp=0;
		CardDefAmount=0;
		for(sval=0;sval<1000;sval++){
			getc=LevelTable0.TabDef0[rel][sval];
			switch(getc){
				case '-':
					getMaxY_tmp++;	//AutoGoNext
					// Keeps the width of the row just closed: '#@#-' leaves x at 4, so the width
					// is 3 and DefMaxX becomes 4.
					getMaxX=getMaxX_tmp-1;
					getMaxX_tmp=1;
					break;
				case '+':
					getMaxZ_tmp++;	//AutoGoNext
					getMaxY=getMaxY_tmp;
					getMaxX_tmp=1;
					getMaxY_tmp=1;
					break;
				case 'z':
					getMaxZ=getMaxZ_tmp;
					// Pushes the counter past the loop bound to stop reading.
					sval=99999;	//exit z
					break;
				case '#':
					childCubeObjLoc[getMaxX_tmp,getMaxY_tmp,getMaxZ_tmp]=getc;
					CardDefAmount++;
					getMaxX_tmp++;
					break;
				case '@':
					childCubeObjLoc[getMaxX_tmp,getMaxY_tmp,getMaxZ_tmp]=getc;
					CardDefAmount++;
					getMaxX_tmp++;
					break;
				default:
					getMaxX_tmp++;
					break;
			}
		}
		DefMaxX=getMaxX+1;
		DefMaxY=getMaxY+1;
		DefMaxZ=getMaxZ;
	}
	
	float CalcLocPointX(int rex,int rez,int check){
		float rc;
		rex--;
		// Centres columns on the target. With DefMaxX 4 (even), x=1 gives (0-2+1)*0.27 = -0.27 and
		// x=3 gives +0.27.
		if((DefMaxX&0x00000001)==0){
			rc=(rex-(DefMaxX/2)+1.0f)*MasterStepX;
		}else{
			rc=(rex-(DefMaxX/2)+0.5f)*MasterStepX;
		}
		if(check!=0){
			// '@' cells sit half a column to the left, between two regular columns.
			rc-=0.5f*MasterStepX;
		}
		return(rc);
	}

	float CalcLocPointY(int rey){
		float rc;
		rey--;
		rc=(rey-(DefMaxY/2)+0.7f)*MasterStepY;	//Gp 1
		return(rc);
	}
	
	float CalcLocPointZ(int rez){
		float rc;
		rez--;
		// Layer 0 lands at +0.2, and each higher layer moves 0.2 toward -z, the side the object
		// looks from.
		rc=-rez*MasterStepZ;
		return(rc);
	}
	
	void CreateCube(int val){
		int x,y,z;
		float locX,locY,locZ;
		Vector3 position;		
		UnityEngine.Object cActObj = null;
		int face;
		int k=0;
				k=0;
				// Walks layers 0 to DefMaxZ-1, rows 1 to DefMaxY-1 and columns 1 to DefMaxX-1.
				for(z=0;z<DefMaxZ;z++){	//z
					for(y=1;y<DefMaxY;y++){	//y
						for(x=1;x<DefMaxX;x++){	//x
							int Check=-1;
							// Rows are read from the last one up while y rises, so the first row
							// of the layout text ends up highest on screen.
							if(childCubeObjLoc[x,DefMaxY-y,z]== '#')
								Check=0;
							if(childCubeObjLoc[x,DefMaxY-y,z]== '@')
								Check=1;
						if(Check<0)
							continue;
						locX=CalcLocPointX(x,z,Check);
						locY=CalcLocPointY(y);
						locZ=CalcLocPointZ(z);
	
						face=UnityEngine.Random.Range(0,TabDefName.Length);
						position = new Vector3(locX, locY, locZ);
						cActObj = Resources.Load("MjBox/"+TabDefName[face]);
							
						position = position+TarPos;
						// A default Quaternion is all zeros, so eulerAngles is set to get the
						// identity rotation before Instantiate.
						quatAng.eulerAngles = new Vector3(0, 0, 0);
						childCubeObj[k]=Instantiate(cActObj, position, quatAng) as GameObject;
						quatAng.eulerAngles = new Vector3(0, 0, 0);
						k++;
						// Stops as soon as one tile per counted '#' or '@' has been spawned.
						if(k>=CardDefAmount)
							return;
						}
					}
				}
			
	}
}

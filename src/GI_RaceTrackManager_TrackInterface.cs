/*
 * Models one cross-section of a race track: a ground-snapped centre point, an orientation split
 * into Right, Up and Look axes, and a width that sets a wall point on each side along Right. Race
 * line nodes lie between the two walls, each placed by its T fraction. Every setter that moves,
 * turns or widens the section recomputes the wall nodes first and then the race line positions,
 * because positions are interpolated from the walls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GI_RaceTrackManager_TrackInterface
{
	public Vector3 Position=Vector3.zero;
	public Quaternion Rotation=Quaternion.identity;
	public Vector3 Look;
	public Vector3 Right;
	public Vector3 Up;
	//width is left/right
	public float Width=1;
	public float Radius=5;

	public Vector3 LeftWallNode;
	public Vector3 RightWallNode;

	public List<GI_RaceTrackManager_RaceLineNode> RaceLineNodes = new List<GI_RaceTrackManager_RaceLineNode>();

	private float TrackDistance=0;


	public GI_RaceTrackManager_TrackInterface(Vector3 pos,Quaternion rot,float width,LayerMask castlayers)
	{
		Rotation 	= rot;
		Width	=width;
		GI_Math.LocalAxisFromQuaternion(rot,out Right,out Up,out Look);
		SetPosition		(pos,castlayers);
	}

	public void SetPosition(Vector3 pos,LayerMask castmask)
	{
		Position.x =pos.x;
		Position.y=pos.y;
		Position.z=pos.z;
		RaycastHit hit=new RaycastHit();
		// Casts straight down from far above the point; if anything in the mask is hit, Y snaps to
		// that surface, otherwise the given Y is kept.
		Ray ray =new Ray(new Vector3(Position.x,99999,Position.z),-Vector3.up);
		if(Physics.Raycast(ray,out hit,Mathf.Infinity,castmask))
		{
			Position.y=hit.point.y;
		}
		// Wall nodes must be rebuilt before race line nodes, since the latter are interpolated
		// between them.
		CalculateWallNodes();
		RecalculateRaceLineNodes();
	

	}
	
	public void CalculateWallNodes()
	{
		// Example: Position (10,0,0), Right (1,0,0), Width 4 gives LeftWallNode (8,0,0) and
		// RightWallNode (12,0,0).
		LeftWallNode.x  = Position.x -(Right.x*(Width*0.5f));
		LeftWallNode.y  = Position.y -(Right.y*(Width*0.5f));
		LeftWallNode.z  = Position.z -(Right.z*(Width*0.5f));
		RightWallNode.x  = Position.x +(Right.x*(Width*0.5f));
		RightWallNode.y  = Position.y +(Right.y*(Width*0.5f));
		RightWallNode.z  = Position.z +(Right.z*(Width*0.5f));
	}

	public void RecalculateRaceLineNodes()
	{
		GI_RaceTrackManager_RaceLineNode node;
		int nodecount = RaceLineNodes.Count;

		Vector3 dif = RightWallNode-LeftWallNode;
		for(int i =0;i<nodecount;i++)
		{
			node = RaceLineNodes[i];
			// T of 0 sits on the left wall, 1 on the right, 0.5 midway; T is not clamped here.
			node.Position =LeftWallNode + (dif*node.T);
		}
	}

	//in the editor we want to record the new spaced along the edge
	public void RecalculateRaceLineNode(int i , float t)
	{
		// An index outside the list is ignored with no change.
		if(i< 0 || i >RaceLineNodes.Count-1)
			return;
		
		RaceLineNodes[i].T= t;
		
		Vector3 dif = RightWallNode-LeftWallNode;
		RaceLineNodes[i].Position = LeftWallNode + (dif*RaceLineNodes[i].T);

	}

	public void SetTrackDistance(float distance)
	{
		// Negative distances are stored as zero.
		if(distance<0)
			distance=0;
			
		TrackDistance=distance;
	}


	public float GetTrackDistance()
	{
		return TrackDistance;
	}


	public void SetWidth(float w)
	{
		Width=w;
		CalculateWallNodes();
		RecalculateRaceLineNodes();
	}

	public void SetRotation(Quaternion rot)
	{
		GI_Math.LocalAxisFromQuaternion(rot,out Right,out Up,out Look);
		Rotation=rot;
		CalculateWallNodes();
		RecalculateRaceLineNodes();
	}






	public void AddRaceLineNode(GI_RaceTrackManager_TrackInterface pinterface)
	{
		// Refreshes the walls so the new node is placed against the current width and rotation.
		CalculateWallNodes();
		GI_RaceTrackManager_RaceLineNode node;
		int nodecount = RaceLineNodes.Count;

		// At most five race line nodes; further calls do nothing.
		if(nodecount ==5)
			return;	
		
		node = new GI_RaceTrackManager_RaceLineNode();
		RaceLineNodes.Add(node);
		nodecount++;



		// Copies Speed and T from pinterface's node at the same index, or from its last node when
		// it has fewer nodes.
		if(pinterface !=null)
		{
			//select last node in race line
			if(pinterface.RaceLineNodes.Count <nodecount)
			{
				node.Speed = pinterface.RaceLineNodes[pinterface.RaceLineNodes.Count -1].Speed;
				node.T = pinterface.RaceLineNodes[pinterface.RaceLineNodes.Count -1].T;

			}else
			{
				node.Speed = pinterface.RaceLineNodes[nodecount-1].Speed;
				node.T = pinterface.RaceLineNodes[nodecount-1].T;

			}
		}else{
			//standard values for the new node

			node.Speed = 100;
			node.T = 0.5f;		
		}
		
		//this will set it in the right place from the wallnodes and the t
		Vector3 dif = RightWallNode-LeftWallNode;
		node.Position = LeftWallNode + (dif*node.T);	

	}

	/// <summary>
	/// An index past the end returns the last node, so sections with fewer nodes still pair up.
	/// </summary>
	public GI_RaceTrackManager_RaceLineNode GetMatchingRaceLineNode(int index)
	{
		//we fetch matching index but if they want more nodes then we return the last node

		if(index>RaceLineNodes.Count-1)
			return RaceLineNodes[RaceLineNodes.Count-1];
		else
			return RaceLineNodes[index];
	}

	public int GetMatchingRaceLineNodeIndex(int index)
	{
		if(index>RaceLineNodes.Count-1)
			return RaceLineNodes.Count-1;
		else
			return index;
	}

	/// <summary>
	/// Always keeps at least one node; returns whether a node was removed.
	/// </summary>
	public bool DeleteRaceLineNode(int i)
	{
		//don't delete the last one
		if(RaceLineNodes.Count <=1)
			return false;

		//out of range 
		if(i< 0 || i>= RaceLineNodes.Count)
			return false;

		RaceLineNodes.RemoveAt(i);
		return true;
	}

}//end of GI_RaceTrackManager_TrackInterface

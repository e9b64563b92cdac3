/*
 * Finds shortest routes over NavPoints with Dijkstra's algorithm. RefreshGraph turns an array of
 * points into GraphNodes whose one-way links carry the straight-line distance between the points'
 * positions. FoundPath resets the search fields on every node, settles nodes from the source until
 * no reachable one is left, then walks the predecessor chain back from the destination to build
 * the point list. RefreshGraph must run before FoundPath, and again whenever points or links
 * change, since nodes and the lookup dictionary are built only there.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Construction
{
    internal class GraphLink
    {
        public GraphNode linkedNode;
        public float distance;
    }

    internal class GraphNode
    {
        public GraphLink[] links;
        public NavPoint refPoint;

        //for dijkstra
        public float curDistance;
        public bool visited;
        public GraphNode lastNode;
    }

    public class PathFounder 
    {
        private GraphNode[] nodes;
        /// <summary>
        /// Maps each point to its node; Dictionary.Add throws if the same point appears twice in
        /// the array given to RefreshGraph.
        /// </summary>
        private Dictionary<NavPoint, GraphNode> nodesFounder = new Dictionary<NavPoint, GraphNode>(); 

        public void RefreshGraph(NavPoint[] points)
        {
            nodes = new GraphNode[points.Length];
            nodesFounder.Clear();
            for (int i = 0; i < points.Length; i++)
            {
                var newNode = new GraphNode();
                newNode.curDistance = 0;
                newNode.visited = false;
                newNode.refPoint = points[i];
                newNode.lastNode = null;
                nodes[i] = newNode;
                nodesFounder.Add(points[i], newNode);
            }

            for (int i = 0; i < nodes.Length; i++)
            {
                // Targets are matched by searching the points array, so each link costs a linear
                // scan.
                int numLinks = points[i].navLinks.Length;
                GraphLink[] links = new GraphLink[numLinks];
                for (int j = 0; j < numLinks; j++)
                {
                    var refNode = points[i].navLinks[j];
                    var refNodeIndex = Array.FindIndex(points, (point) => point == refNode);
                    // Links to points outside the array are warned about and left out.
                    if (refNodeIndex != -1)
                    {
                        links[j] = new GraphLink()
                        {
                            linkedNode = nodes[refNodeIndex],
                            distance = Vector3.Distance(points[i].transform.position, refNode.transform.position)
                        };
                    }
                    else
                    {
                        Debug.LogWarning("Linked node not found in navigation points! Check links for node " + points[i].name);
                    }
                   
                }

                // Removes the slots left null by links whose target is not in the array.
                links = Array.FindAll(links, (link) => link != null);
                // Orders links by distance.
                Array.Sort(links, (link, graphLink) =>
                {
                    if (link.distance > graphLink.distance) return 1;
                    if (link.distance < graphLink.distance) return -1;
                    return link.distance.CompareTo(graphLink.distance);
                });

                nodes[i].links = links;
            }
        }

        public void FoundPath(NavPoint sourcePoint, NavPoint destinationPoint, out List<NavPoint> foundPath)
        {
            GraphNode sourceNode;
            GraphNode destinationNode;
            if (nodesFounder.TryGetValue(sourcePoint, out sourceNode) &&
               nodesFounder.TryGetValue(destinationPoint, out destinationNode))
            {
                ClearGraph();
                // ClearGraph set every distance to float.MaxValue; giving the source zero is what
                // makes FoundNextNode pick it first.
                sourceNode.curDistance = 0;
                FoundByDejkstra(sourceNode, destinationNode, out foundPath);
            }
            else
            {
                Debug.LogWarning("Navigation graph not refreshed. Do it for found paths");
                foundPath = null;
            }
        }

        private void ClearGraph()
        {
            foreach (GraphNode node in nodes)
            {
                node.curDistance = float.MaxValue;
                node.visited = false;
                node.lastNode = null;
            }
        }

        private void FoundByDejkstra(GraphNode sourceNode, GraphNode destinationNode, out List<NavPoint> foundPath)
        {
            while (true)
            {
                // The search does not stop at the destination: it runs until every reachable node
                // is settled. Nodes still at float.MaxValue are never picked, so unreachable parts
                // of the graph end the loop.
                GraphNode nextNode = FoundNextNode();
                if (nextNode != null)
                {
                    UpdateNode(nextNode);
                }
                else break;
            }
            foundPath = new List<NavPoint>();
            GraphNode node = destinationNode;
            // Follows predecessors back from the destination; hitting null before the source means
            // the destination was never reached. When source and destination are the same node the
            // loop does not run and the path is just that point.
            for (; node != null && node != sourceNode; node = node.lastNode)
            {
                foundPath.Add(node.refPoint);
            }
            if (node == null)
            {
                foundPath = null;
                Debug.Log("Path not found! Check links for nodes.");
            }
            else
            {
                foundPath.Add(sourceNode.refPoint);
                // Points were collected destination first, so reversing gives
                // source-to-destination order.
                foundPath.Reverse();
                Debug.Log("Path is found! Distance: " + destinationNode.curDistance);
            }
        }

        private GraphNode FoundNextNode()
        {
            // Linear scan for the unsettled node with the smallest distance, which makes a search
            // quadratic in the node count; ties go to the earliest node.
            float minDistance = float.MaxValue;
            GraphNode minimumNode = null;
            foreach (GraphNode node in nodes)
            {
                if (!node.visited && node.curDistance < minDistance)
                {
                    minimumNode = node;
                    minDistance = node.curDistance;
                }
            }

            return minimumNode;
        }

        private void UpdateNode(GraphNode node)
        {
            foreach (GraphLink link in node.links)
            {
                var newDist = node.curDistance + link.distance;
                // Relaxation: a neighbour's distance drops only when the route through this node
                // is shorter. Example: a node at 3 with a link of 2 lowers a neighbour from 7 to 5
                // and becomes its predecessor.
                if (!link.linkedNode.visited && link.linkedNode.curDistance > newDist)
                {
                    link.linkedNode.curDistance = newDist;
                    link.linkedNode.lastNode = node;
                }
            }

            node.visited = true;
        }
    }
}

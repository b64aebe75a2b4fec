using System;

namespace Bridaza.Transmit.Utils {
	/// <summary>
	/// 文件帮助类
	/// </summary>
	public class FileHelper : Model.MessageProductedBase {
		private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(FileHelper));
		/// <summary>
		/// 自定义的文件删除方法，主要是防止被解压工具占用文件而导致无法删除文件
		/// </summary>
		/// <param name="filepath"></param>
		public void DeleteFileCustom(string filepath, object sender) {
			int tryCount = 5;//文件操作重试次数
			int spantime = 500;//重试时间间隔
			int i = 0;
			// At most 5 attempts spaced 500 ms apart; after the last failure the method returns
			// without throwing, so callers can't tell the file is still there.
			while (i < tryCount) {
				try {
					System.IO.File.Delete(filepath);
					break;
				} catch (Exception ex) {
					log.Error(string.Format("删除文件失败，准备第{0}次重试，原因：{1}", i + 1, ex.Message));
					if (sender is Model.TransferMonitorItem) {
						var task = sender as Model.TransferMonitorItem;
						// When the sender is a monitor item the message is raised as coming from
						// it, otherwise from this helper.
						this.OnMessageProducted(sender, new Model.MessageProductedEventArgs(Model.MessageLevelEnum.ERROR, string.Format("删除文件失败，准备第{0}次重试，原因：{1}", i + 1, ex.Message)));
					} else {
						this.OnMessageProducted(this, new Model.MessageProductedEventArgs(Model.MessageLevelEnum.ERROR, string.Format("删除文件失败，准备第{0}次重试，原因：{1}", i + 1, ex.Message)));
					}
					System.Threading.Thread.Sleep(spantime);
				}
				i++;
			}
		}
		/// <summary>
		/// 自定义的文件夹删除方法，主要是防止被解压工具占用文件而导致无法删除文件
		/// </summary>
		/// <param name="dirPath"></param>
		public void DeleteDirectoryCustom(string dirPath, object sender) {
			int tryCount = 5;//文件操作重试次数
			int spantime = 500;//重试时间间隔
			int i = 0;
			while (i < tryCount) {
				try {
					System.IO.Directory.Delete(dirPath, true);
					break;
				} catch (Exception ex) {
					log.Error(string.Format("删除文件夹失败，准备第{0}次重试，原因：{1}", i + 1, ex.Message));
					if (sender is Model.TransferMonitorItem) {
						var task = sender as Model.TransferMonitorItem;
						this.OnMessageProducted(sender, new Bridaza.Transmit.Model.MessageProductedEventArgs(Bridaza.Transmit.Model.MessageLevelEnum.ERROR, string.Format("删除文件夹失败，准备第{0}次重试，原因：{1}", i + 1, ex.Message)));
					} else {
						this.OnMessageProducted(this, new Bridaza.Transmit.Model.MessageProductedEventArgs(Model.MessageLevelEnum.ERROR, string.Format("删除文件夹失败，准备第{0}次重试，原因：{1}", i + 1, ex.Message)));
					}
					System.Threading.Thread.Sleep(spantime);
				}
				i++;
			}
		}
		/// <summary>
		/// 强制文件移动
		/// </summary>
		public void ForceMoveFile(string source, string dest, object sender) {
			//如果存放目录中存在相同文件名，生成新的文件名
			while (System.IO.File.Exists(dest)) {
				string extension = System.IO.Path.GetExtension(dest);
				string destTmp = dest.Substring(0, dest.Length - extension.Length);
				// Each pass appends a new time suffix to the already-suffixed name, e.g. a.txt
				// becomes a_101502123.txt, then a_101502123_101502124.txt if that exists too.
				destTmp = destTmp + "_" + System.DateTime.Now.ToString("HHmmssfff");
				dest = destTmp + extension;
			}
			string tmpfile = dest + ".tmp";
			// File.Copy below doesn't overwrite, so a leftover .tmp from an earlier run must go
			// first.
			if (System.IO.File.Exists(tmpfile)) {
				this.DeleteFileCustom(tmpfile, sender);
			}
			if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(dest))) {
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(dest));
			}
			if (System.IO.File.Exists(source)) {
				System.IO.File.Copy(source, tmpfile);
				// The name loop above can't stop a file appearing here between checks; delete it
				// so the final Move doesn't fail on an existing target.
				if (System.IO.File.Exists(dest)) {
					this.DeleteFileCustom(dest, sender);
				}
				// The temp copy is renamed before the source is deleted, so if Move throws, the
				// source still holds the data.
				System.IO.File.Move(tmpfile, dest);
				this.DeleteFileCustom(source, sender);
				// DeleteFileCustom gives up quietly: a source that is still there fails the move,
				// and its copy is taken back so the file is not kept twice.
				if (System.IO.File.Exists(source)) {
					System.IO.File.Delete(dest);
					throw new System.IO.IOException("移动文件失败，源文件无法删除：" + source);
				}
			}
		}
	}
}
